/*
 * Exposes a static instance whose OpenMap check always returns false.
 */
using UnityEngine;

public class CloseMap : MonoBehaviour
{

    public static CloseMap instance;
    private void Awake()
    {
        instance = this;
    }

    public bool OpenMap()
    {
        return false;
    }
}
