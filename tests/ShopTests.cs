/*
 * Tests the shop. The starter-offer sale is set two days ahead on first launch and, once started,
 * runs for two days. The tests also cover its panel buttons, gold packs bought through the stubbed
 * store, restore on Apple and elsewhere, rewarded coin ads and the rate button. Setup actions
 * given to Play.Scene write save values before the scene starts, so a test can put the sale's
 * times in the past.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Parses a stored time string and returns how many hours from now it lies; 48 means two days
    /// ahead.
    /// </summary>
    static double HoursAhead(string key) => (Convert.ToDateTime(PlayerSave.GetString(key)) - DateTime.UtcNow).TotalHours;

    /// <summary>
    /// Gathers the three parts the sale shows: the offer panel, every sale tag in the gold shop,
    /// and the shop's timer panel.
    /// </summary>
    static bool[] OfferShown(ActionPrice actionPrice) =>
        new[] { actionPrice.panel.activeSelf, PurhaceGold.instance.sale.All(s => s.activeSelf), PurhaceGold.instance.panelActionTime.activeSelf };

    [Fact]
    public void FirstLaunchSetsTheOfferTwoDaysAheadAndHidesIt()
    {
        Play.Scene();

        // The range from 47.9 to 48 allows up to six minutes between writing the time and reading
        // it.
        Assert.InRange(HoursAhead("KitStartTime"), 47.9, 48);
        Assert.Equal("", PlayerSave.GetString("KitFinishTime"));
        Assert.Equal(new[] { false, false, false }, OfferShown(Play.Find<ActionPrice>()));
    }

    [Fact]
    public void OnceStartedTheSaleRunsTwoDaysThenEnds()
    {
        // A start one minute in the past means the sale has begun, so the scene must write a
        // finish 48 hours ahead and show all three parts.
        Play.Scene(() => PlayerSave.SetString("KitStartTime", DateTime.UtcNow.AddMinutes(-1).ToString()));
        ActionPrice actionPrice = Play.Find<ActionPrice>();

        Assert.InRange(HoursAhead("KitFinishTime"), 47.9, 48);
        Assert.Equal(new[] { true, true, true }, OfferShown(actionPrice));
        Engine.Run(1);
        Assert.True(ActionPrice.sale);
        // After one second the countdown reads 47:59 followed by seconds, and both timer texts
        // show the same string.
        Assert.StartsWith("47:59:", actionPrice.timeShop.text);
        Assert.Equal(actionPrice.timeShop.text, actionPrice.timeStartPanel.text);

        Play.Scene(() =>
        {
            // The start is three days back, KitJuniorStart is set and the finish passed five
            // seconds ago, so the sale is over: every part is hidden and the timer shows zeros.
            PlayerSave.SetString("KitStartTime", DateTime.UtcNow.AddDays(-3).ToString());
            PlayerSave.SetInt("KitJuniorStart", 1);
            PlayerSave.SetString("KitFinishTime", DateTime.UtcNow.AddSeconds(-5).ToString());
        });
        actionPrice = Play.Find<ActionPrice>();
        Engine.Run(1);
        Assert.Equal(new[] { false, false, false }, OfferShown(actionPrice));
        Assert.False(ActionPrice.sale);
        Assert.Equal("00:00:00", actionPrice.timeShop.text);
    }

    [Fact]
    public void TheOffersOkOpensTheShopAndNoGoesBackToTheStart()
    {
        Play.Scene();
        ActionPrice actionPrice = Play.Find<ActionPrice>();
        actionPrice.panel.SetActive(true);
        // Ok closes the offer and opens the gold shop.
        actionPrice.Ok();
        Assert.False(actionPrice.panel.activeSelf);
        Assert.True(PurhaceGold.instance.panelShop.activeSelf);

        // The start panel is hidden first, so the check proves that No opened it.
        Menu.instance.panelStart.SetActive(false);
        actionPrice.No();
        Assert.True(Menu.instance.panelStart.activeSelf);
    }

    [Fact]
    public void UnpaidAGoldPackShowsTheErrorAndAddsNoGold()
    {
        Play.Scene();
        // storePays is left false, so the stub declines the purchase; the error panel must show
        // and no gold may be added.
        Purhaser.instance.BuyGold_3();

        Assert.True(Menu.instance.panelError.activeSelf);
        Assert.Equal(0, PlayerSave.GetInt("Gold"));
    }

    [Fact]
    public void PaidAPackAddsItsCoinsWithTheSaleBonusAndLiftsTheLocksItReaches()
    {
        Play.Scene(() => PlayerSave.SetString("KitStartTime", DateTime.UtcNow.AddMinutes(-1).ToString()));
        UnityPurchasing.storePays = true;
        GameObject[] locks = Purhaser.instance.GetComponent<UnlockMap>().locks;
        // Only the first map starts unlocked; the 300 from this pack lifts the second lock, and
        // the 1800 total after the next pack lifts the last.
        Assert.Equal(new[] { false, true, true }, locks.Select(l => l.activeSelf));

        Purhaser.instance.BuyGold_2();
        Assert.Equal(300, PlayerSave.GetInt("Gold"));
        Assert.Equal(new[] { false, false, true }, locks.Select(l => l.activeSelf));

        Engine.Run(1);
        Purhaser.instance.BuyGold_3();
        // During the sale BuyGold_3 adds 1500, taking 300 to 1800, and the gold label must show
        // the same total.
        Assert.Equal(1800, PlayerSave.GetInt("Gold"));
        Assert.Equal("1800", UI.instance.gold.text);
        Assert.All(locks, l => Assert.False(l.activeSelf));

        // OffAds goes through the same paying store, sets OffAds to 1 and shows no error.
        Purhaser.instance.OffAds();
        Assert.Equal(1, PlayerSave.GetInt("OffAds"));
        Assert.False(Menu.instance.panelError.activeSelf);
    }

    [Fact]
    public void RestoreClosesTheSettingsOnAppleAndShowsTheErrorElsewhere()
    {
        Play.Scene();
        GameObject panelSetting = Purhaser.instance.GetComponent<Setting>().panelSetting;
        panelSetting.SetActive(true);
        // On iPhone, RestorePurchases goes through the Apple extension, whose stub reports
        // success, so the settings close and the restore panel shows.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Purhaser.instance.RestorePurchases();
        Assert.False(panelSetting.activeSelf);
        Assert.True(Menu.instance.panelRestore.activeSelf);
        Assert.False(Menu.instance.panelError.activeSelf);

        // A fresh scene is expected back on a non-Apple platform, where restore shows the error
        // panel instead.
        Play.Scene();
        Purhaser.instance.RestorePurchases();
        Assert.True(Menu.instance.panelError.activeSelf);
        Assert.False(Menu.instance.panelRestore.activeSelf);
    }

    [Fact]
    public void ARewardedCoinAdPaysOnceWhenShownAndNothingShowsInTheEditor()
    {
        Play.Scene();
        int paid = 0;
        // The reward callback must run exactly once within a second; in the editor it must not run
        // and no coin ad may be loaded.
        Ads.instance.ShowCoin(() => paid++);
        Engine.Run(1);
        Assert.Equal(1, paid);

        Play.Scene(() => Application.isEditor = true);
        Ads.instance.ShowCoin(() => paid++);
        Engine.Run(1);
        Assert.Equal(1, paid);
        Assert.False(Ads.instance.IsLoadedCoin());
    }

    [Fact]
    public void RateOkOpensTheStorePageAndRecordsIt()
    {
        Play.Scene();
        // RateOk on a copy of the menu's rate object must open only Setting.url, which contains
        // the app identifier, and set Rate to 1.
        UnityEngine.Object.Instantiate(Menu.instance.rate).RateOk();

        Assert.Equal(new[] { Setting.url }, Application.openedUrls);
        Assert.Contains(Application.identifier, Setting.url);
        Assert.Equal(1, PlayerSave.GetInt("Rate"));
    }
}
