using UnityEngine;

public class Setting : MonoBehaviour
{
    // The game's store page.
    public static string url = "https://play.google.com/store/apps/details?id=" + Application.identifier;

    public GameObject panelSetting;
}
