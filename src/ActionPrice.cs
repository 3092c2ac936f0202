/*
 * Runs a limited-time sale offer whose start and end moments are stored as UTC date strings in
 * PlayerSave. Start first schedules the sale start two days ahead (five minutes in the editor).
 * Once that moment has passed, it records a finish moment two days later, and the KitJuniorStart
 * and KitJunior flags keep each step from repeating. Start calls itself again after each such
 * change so the new values are reread. While a finish time exists, the offer panel, the shop's
 * sale view and its timer follow whether time remains, and the Timer coroutine refreshes the
 * countdown and the static sale flag each second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ActionPrice : MonoBehaviour
{

    public GameObject panel;
    public Text timeShop;
    public Text timeStartPanel;

    DateTime endTime;

    public static bool sale;
	void Start()
	{
		// An empty KitStartTime means nothing has been scheduled yet; the saved string is later
		// read back with Convert.ToDateTime under the current culture.
		if (PlayerSave.GetString("KitStartTime") == "")
		{
            if (!Application.isEditor)
                PlayerSave.SetString("KitStartTime", DateTime.UtcNow.AddDays(2).ToString());
            else
                PlayerSave.SetString("KitStartTime", DateTime.UtcNow.AddMinutes(5).ToString());
			PlayerSave.Save();
		}

        if (PlayerSave.GetString("KitStartTime") != "")
		{
            TimeSpan timer;
            DateTime f = Convert.ToDateTime(PlayerSave.GetString("KitStartTime"));
            timer = f.Subtract(DateTime.UtcNow);

            Debug.Log($"timer start: {timer.TotalSeconds}, {PlayerSave.GetString("KitStartTime")}");
            // Runs once: after the KitJuniorStart flag is set, later calls no longer schedule a
            // new finish time.
            if(timer.TotalSeconds < 0 && PlayerSave.GetInt("KitJuniorStart") == 0)
			{
                print("Kit junior start");
                if (!Application.isEditor)
                    PlayerSave.SetString("KitFinishTime", DateTime.UtcNow.AddDays(2).ToString());
                else
                    PlayerSave.SetString("KitFinishTime", DateTime.UtcNow.AddMinutes(5).ToString());
                
                PlayerSave.SetInt("KitJuniorStart", 1);
                PlayerSave.Save();
                // Re-enters Start so the newly saved finish time is read from PlayerSave.
                Start();
            }
		}
			
		
		if (PlayerSave.GetString("KitFinishTime")  != "")
		{

			TimeSpan timer;
			try{
				DateTime e = Convert.ToDateTime (PlayerSave.GetString ("KitFinishTime"));
				timer = e.Subtract (DateTime.UtcNow);
			}
			catch{
                // A finish string that cannot be parsed is overwritten with a moment two days in
                // the past, so the offer reads as expired instead of throwing.
                PlayerSave.SetString("KitFinishTime", DateTime.UtcNow.AddDays(-2).ToString());
			}
			DateTime f = Convert.ToDateTime (PlayerSave.GetString ("KitFinishTime"));
			timer = f.Subtract (DateTime.UtcNow);

			timeShop.text = UtcToTime.Seconds((int)timer.TotalSeconds);
            timeStartPanel.text = timeShop.text;

            // After expiry the KitJunior flag is set once and Start runs again with that flag
            // saved.
            if (timer.TotalSeconds < 0 && PlayerSave.GetInt("KitJunior") == 0)
            {
                print("Kit junior end");
                PlayerSave.SetInt("KitJunior", 1);
                PlayerSave.Save();
                Start();
            }

			// Positive remaining seconds keep the offer visible; zero or negative hides it.
			panel.SetActive ((timer.TotalSeconds > 0));
            PurhaceGold.instance.PanelSale  ((timer.TotalSeconds > 0));
			StartCoroutine (Timer ());

            PurhaceGold.instance.panelActionTime.SetActive((timer.TotalSeconds > 0));
		} 
		else
		{
			panel.SetActive (false);
			PurhaceGold.instance.PanelSale (false);
            PurhaceGold.instance.panelActionTime.SetActive(false);
		}
	}

	IEnumerator Timer()
	{
		// Ticks once per second; the coroutine starts itself again only while time remains, so it
		// stops at expiry.
		yield return new WaitForSeconds(1);

        TimeSpan timer;
		try{
            DateTime e = Convert.ToDateTime(PlayerSave.GetString("KitFinishTime"));
            timer = e.Subtract(DateTime.UtcNow);
		}catch{
            // Same fallback as in Start, but here it writes a moment seven days in the past.
            PlayerSave.SetString("KitFinishTime", DateTime.UtcNow.AddDays(-7).ToString());
		}
        DateTime f = Convert.ToDateTime(PlayerSave.GetString("KitFinishTime"));
        timer = f.Subtract(DateTime.UtcNow);
        
        timeShop.text = UtcToTime.Seconds((int)timer.TotalSeconds);
        timeStartPanel.text = UtcToTime.Seconds((int)timer.TotalSeconds);
        // Static flag other code can read to know whether the offer is still running.
        sale = timer.TotalSeconds > 0;
        if (timer.TotalSeconds > 0)
        {
            StartCoroutine(Timer());
        }
    }

	/// <summary>
	/// Ok closes the offer and opens the shop, while No closes it and shows the start panel
	/// instead.
	/// </summary>
	public void Ok()
	{
		panel.SetActive (false);
        PurhaceGold.instance.OpenShop();
    }

	public void No()
	{
		panel.SetActive (false);
		Menu.instance.panelStart.SetActive (true);
	}
}
