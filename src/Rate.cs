/*
 * Rating prompt: RateOk opens Setting.url and stores Rate = 1 through PlayerSave, and Close
 * destroys the prompt object.
 */
using UnityEngine;

public class Rate : MonoBehaviour
{
    void Start()
    {

    }

    public void RateOk()
    {
        Application.OpenURL(Setting.url);
        PlayerSave.SetInt("Rate", 1);
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
