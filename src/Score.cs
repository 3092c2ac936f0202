/*
 * Tracks score and gold for one run. _Start resets the shown score and loads the saved gold and
 * record. ScorePlus adds to the encoded "ScoreMap" value and announces a new record once.
 * SetSaveScore and SetCoins write results back through PlayerSave. _Start must run before play,
 * since scoreRecord and coinsMap start at 0.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    public static Score instance;

    public int gold;

    int coinsMap;

    int scoreRecord;

    public bool newRecord = true;

    public string nameMapGame = "SaveGameMap1";
    public string nameScoreMap = "ScoreMap1";

    public bool setRate;


    private void Awake()
    {
        instance = this;
    }

    public void _Start()
    {
        UI.instance.score.text = "0";

        CoinsUpdate();
        // The record is read under nameMapGame, while SetSaveScore writes under whatever name its
        // caller passes.
        scoreRecord = PlayerSave.GetInt(nameMapGame);
    }
    public void CoinsUpdate()
    {
        // Reloads the saved gold, discarding any coins counted by GoldPlus that SetCoins has not
        // yet written.
        coinsMap = PlayerSave.GetInt("Gold");
    }

    public void ScorePlus(int value)
    {
        EncriptValue.AddInt("ScoreMap", value);
        UI.instance.score.text = EncriptValue.GetInt("ScoreMap").ToString();
        // newRecord starts true and is cleared after the first announcement, so NewRecord fires at
        // most once per Score instance.
        if (scoreRecord < EncriptValue.GetInt("ScoreMap") && newRecord)
        {
            Menu.instance.NewRecord();
            newRecord = false;
        }
    }

    // cохраняем очки
    public void SetSaveScore(string nameSave)
    {
        // Only a higher score is written, and setRate is raised then.
        if (PlayerSave.GetInt(nameSave) < EncriptValue.GetInt("ScoreMap"))
        {
            PlayerSave.SetInt(nameSave, EncriptValue.GetInt("ScoreMap"));
            setRate = true;
        }

    }


    // сохраняем монеты
    public void SetCoins()
    {
        // Overwrites the saved gold with coinsMap, the value CoinsUpdate loaded plus every
        // GoldPlus since.
        PlayerSave.SetInt("Gold", coinsMap);
    }

    public void GoldPlus()
    {
        // Counts one coin in memory only; nothing is saved until SetCoins.
        coinsMap++;

        UI.instance.gold.text = coinsMap.ToString();
        UI.instance.goldGame.text = coinsMap.ToString();
    }

    

}
