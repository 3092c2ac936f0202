using UnityEngine;

/// <summary>
/// The shop: its panel, the sale views and the sale's timer badge, and what a purchase gives.
/// </summary>
public class PurhaceGold : MonoBehaviour
{
    public static PurhaceGold instance;

    public GameObject panelShop;
    public GameObject panelActionTime;
    public GameObject[] sale;

    private void Awake()
    {
        instance = this;
    }

    public void OpenShop()
    {
        panelShop.SetActive(true);
        UseSound.instance.panelEffect.Play();
    }

    public void PanelSale(bool value)
    {
        foreach (GameObject view in sale)
        {
            view.SetActive(value);
        }
    }

    public static void PurhaceSucces(int gold)
    {
        PlayerSave.SetInt("Gold", PlayerSave.GetInt("Gold") + gold);
        PlayerSave.Save();

        Score.instance.CoinsUpdate();
        UI.instance.gold.text = PlayerSave.GetInt("Gold").ToString();
        UI.instance.goldGame.text = UI.instance.gold.text;
    }

    public static void SuccesOfAds()
    {
        PlayerSave.SetInt("OffAds", 1);
        PlayerSave.Save();
    }
}
