using UnityEngine;

/// <summary>
/// The menu and the run around it. PlayGame is true only while a run is played.
/// </summary>
public class Menu : MonoBehaviour
{
    public static Menu instance;

    public static bool PlayGame;

    public GameObject panelStart;
    public GameObject panelGame;
    public GameObject panelError;
    public GameObject panelRestore;
    public GameObject panelGameOver;
    public GameObject timer;
    public GameObject newRecord;
    public Rate rate;

    // The save is loaded here, before any Start reads it.
    private void Awake()
    {
        instance = this;
        PlayerSave.Load();
    }

    public void _Start()
    {
        PlayGame = false;
        panelStart.SetActive(true);
        panelGame.SetActive(false);
        UI.instance.gold.text = PlayerSave.GetInt("Gold").ToString();
    }

    /// <summary>
    /// Readies a run: crashed cars removed, the pool refilled and the points freed, the score at 0.
    /// </summary>
    public void StartCar()
    {
        CarsGreate.instance.RemoveCrashCar();
        CarsGreate.instance._Start();

        EncriptValue.SetInt("ScoreMap", 0);
        Score.instance.newRecord = true;
        Score.instance._Start();

        newRecord.SetActive(false);
        panelGameOver.SetActive(false);
    }

    /// <summary>
    /// Ends the run once, though both cars of a crash report it.
    /// </summary>
    public void CrashCar()
    {
        if (!PlayGame)
        {
            return;
        }

        PlayGame = false;
        Score.instance.SetSaveScore(Score.instance.nameMapGame);
        Score.instance.SetCoins();
        PlayerSave.Save();

        panelGame.SetActive(false);
        panelGameOver.SetActive(true);

        if (PlayerSave.GetInt("OffAds") != 1)
        {
            Ads.instance.ShowInterstitial();
        }

        if (Score.instance.setRate && PlayerSave.GetInt("Rate") != 1)
        {
            Instantiate(rate);
        }
    }

    public void NewRecord()
    {
        newRecord.SetActive(true);
    }
}
