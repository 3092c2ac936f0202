/*
 * Wraps Google Mobile Ads with one interstitial and two rewarded ads, one for a coin reward and
 * one for a level reward, all built and loaded by RequestAds. The show methods store the caller's
 * callback before showing, and the matching OnUserEarnedReward handler invokes it and then
 * requests fresh ads. In the editor no ad objects are created, every IsLoaded check returns false
 * and the show methods return early. The static instance is set in Awake, so callers go through
 * Ads.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;

public class Ads : MonoBehaviour
{

    private InterstitialAd interstitial;
    private RewardedAd rewardedCoin;
    private RewardedAd rewardedLevel;

    private UnityAction _coin;
    private UnityAction _level;
    
    public static Ads instance;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        RequestAds();
    }

    /// <summary>
    /// Each call builds new ad objects and reloads all three, replacing the previous ones; the
    /// reward handlers are attached to the new objects.
    /// </summary>
    public void RequestAds()
    {
        if (!Application.isEditor)
        {
            this.interstitial = new InterstitialAd("ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX");
            this.rewardedCoin = new RewardedAd("ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX");
            this.rewardedLevel = new RewardedAd("ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX");
                
            AdRequest request = new AdRequest.Builder().Build();

            interstitial.LoadAd(request);
            rewardedCoin.LoadAd(request);
            rewardedLevel.LoadAd(request);
            
            rewardedCoin.OnUserEarnedReward += HandleUserEarnedRewardCoin;
            rewardedLevel.OnUserEarnedReward += HandleUserEarnedRewardLevel;
        }
    }

    public void ShowInterstitial()
    {
        if (Application.isEditor)
        {
            return;
        }
        
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public bool IsLoadedInterstitial()
    {
        if (Application.isEditor)
        {
            return false;
        }
        return interstitial.IsLoaded();
    }
    public bool IsLoadedCoin()
    {
        if (Application.isEditor)
        {
            return false;
        }
        return rewardedCoin.IsLoaded();
    }
    
    public bool IsLoadedLevel()
    {
        if (Application.isEditor)
        {
            return false;
        }
        return rewardedLevel.IsLoaded();
    }

    /// <summary>
    /// When the coin ad is not ready, all ads are reloaded and the coin ad is shown half a second
    /// later through _Show; the callback is stored in both cases so the reward handler can run it.
    /// </summary>
    public void ShowCoin(UnityAction _coin)
    {
        if (Application.isEditor)
        {
            return;
        }
        if (rewardedCoin.IsLoaded())
        {
            this._coin = _coin;
            rewardedCoin.Show();
        }
		else
        {
            RequestAds();
            this._coin = _coin;
            StartCoroutine(_Show());
        }
            
        Debug.Log($"ShowCoin IsLoaded: {rewardedCoin.IsLoaded()}");
    }

    /// <summary>
    /// Shows the coin ad without checking IsLoaded again after the half-second wait.
    /// </summary>
    IEnumerator _Show()
    {
        yield return new WaitForSeconds(0.5f);
        rewardedCoin.Show();
    }

    /// <summary>
    /// Unlike ShowCoin, nothing happens when the level ad has not loaded, and the callback is not
    /// stored.
    /// </summary>
    public void ShowLevel(UnityAction _level)
    {
        if (Application.isEditor)
        {
            return;
        }
        if (rewardedLevel.IsLoaded())
        {
            this._level = _level;
            rewardedLevel.Show();
        }
    }

    #region HandleAD 
    

    /// <summary>
    /// Runs the stored coin callback, then reloads every ad for the next request.
    /// </summary>
    public void HandleUserEarnedRewardCoin(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardedAdRewarded event received for " + amount.ToString() + " " + type);
        _coin?.Invoke();
        RequestAds();
    }
    
    public void HandleUserEarnedRewardLevel(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardedAdRewarded event received for " + amount.ToString() + " " + type);
        _level?.Invoke();
        RequestAds();
    }

    /// <summary>
    /// Unity passes true when the app pauses and false when it resumes, so despite the parameter
    /// name the ads are reloaded on resume.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (!focus)
        {
            RequestAds();
        }
    }

    #endregion
}
