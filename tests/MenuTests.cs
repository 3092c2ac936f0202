/*
 * Tests the menu flow: swipe paging in the map picker and the page it remembers, the reset
 * StartCar makes before a run, and CrashCar ending a run with or without ads and the rate prompt.
 * Play.Scene with saveFolder reloads the scene over the save written earlier, which is how a value
 * is checked across a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ADragPastFingerDistanceMovesOnePageAndARestartShowsTheSavedPage()
    {
        Play.Scene();
        HorizontalScrollSnap picker = Play.Find<HorizontalScrollSnap>();
        // A 700-pixel swipe left moves the picker one page and stores page 1 under MapImgButton;
        // the 20-pixel drag after it stays under the finger distance and leaves the page at 1.
        Play.Touch(new Vector3(800, 900, 0), new Vector3(100, 900, 0));
        Assert.Equal(1, picker.current);
        Assert.Equal(1, PlayerSave.GetInt("MapImgButton"));
        Play.Touch(new Vector3(500, 900, 0), new Vector3(480, 900, 0));
        Assert.Equal(1, picker.current);
        Engine.Run(2);
        // After two seconds page 1 has settled at an x of -600, checked to a whole unit.
        Assert.Equal(-600, picker.scrollPanel.anchoredPosition.x, 0);

        PlayerSave.Save();
        Play.Scene(saveFolder: PlayerSaveFile.saveFile);
        picker = Play.Find<HorizontalScrollSnap>();
        Assert.Equal(-600, picker.scrollPanel.anchoredPosition.x);
        Assert.Equal(new[] { false, true, false }, picker.imgCurrent.Select(i => i.activeSelf));
    }

    [Fact]
    public void StartCarReadiesARun()
    {
        Play.Scene();
        // Dirties everything StartCar must reset: a crashed car in use, an emptied pool, a score
        // of 7 and the game-over panel showing.
        Car crashed = CarsGreate.instance.allCars[0];
        crashed.CarStart(Points.instance.points[0]);
        crashed.crash = true;
        CarsGreate.instance.carPool.Clear();
        EncriptValue.SetInt("ScoreMap", 7);
        Menu.instance.panelGameOver.SetActive(true);

        Menu.instance.StartCar();

        Assert.Equal(50, CarsGreate.instance.carPool.Count);
        Assert.False(crashed.gameObject.activeSelf);
        Assert.All(Points.instance.points, p => Assert.False(p.busy));
        Assert.Equal(0, EncriptValue.GetInt("ScoreMap"));
        Assert.Equal("0", UI.instance.score.text);
        Assert.False(Menu.instance.panelGameOver.activeSelf);
    }

    [Fact]
    public void CrashCarEndsTheRunOnceSavingTheRecordAndCoinsThenAdsAndTheRatePrompt()
    {
        Play.Run();
        Score.instance.ScorePlus(5);
        Score.instance.GoldPlus();
        // CrashCar runs twice with the score raised to 9 in between; the saved record staying 5
        // and Gold staying 1 show that the second call changes nothing.
        Menu.instance.CrashCar();
        EncriptValue.SetInt("ScoreMap", 9);
        Menu.instance.CrashCar();

        Assert.False(Menu.PlayGame);
        Assert.True(Menu.instance.panelGameOver.activeSelf);
        Assert.False(Menu.instance.panelGame.activeSelf);
        Assert.Equal(5, PlayerSave.GetInt(Score.instance.nameMapGame));
        Assert.Equal(1, PlayerSave.GetInt("Gold"));
        // The interstitial is expected unloaded after this crash but still loaded when OffAds is
        // set, so the crash's ad step is what changes it.
        Assert.False(Ads.instance.IsLoadedInterstitial());
        Assert.Single(Object.FindObjectsOfType<Rate>());

        Play.Scene(saveFolder: PlayerSaveFile.saveFile);
        Assert.Equal(5, PlayerSave.GetInt(Score.instance.nameMapGame));
    }

    [Fact]
    public void WithAdsOffAndTheGameRatedACrashShowsNeither()
    {
        Play.Run(() =>
        {
            // The setup action writes OffAds and Rate before the run starts, so the crash sees
            // both from the beginning.
            PlayerSave.SetInt("OffAds", 1);
            PlayerSave.SetInt("Rate", 1);
        });
        Score.instance.ScorePlus(5);
        Menu.instance.CrashCar();

        Assert.Equal(5, PlayerSave.GetInt(Score.instance.nameMapGame));
        Assert.True(Ads.instance.IsLoadedInterstitial());
        Assert.Empty(Object.FindObjectsOfType<Rate>());
    }
}
