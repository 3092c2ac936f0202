using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public static UI instance;

    public Text score;
    public Text gold;
    public Text goldGame;

    private void Awake()
    {
        instance = this;
    }
}
