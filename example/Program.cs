using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads the scene and lets the pool of cars fill, prints the menu, then presses Play,
/// plays the countdown and runs game time until a crash ends the run or 120 s pass.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Load();
        for (int i = 0; i < 300 && CarsGreate.instance.carPool.Count < 50; i++)
        {
            Engine.Frame();
        }
        Console.WriteLine($"Menu: gold {PlayerSave.GetInt("Gold")}, record {PlayerSave.GetInt(Score.instance.nameMapGame)}, "
            + $"offer starts {PlayerSave.GetString("KitStartTime")}, sale until {PlayerSave.GetString("KitFinishTime")}, "
            + $"sale shown {PurhaceGold.instance.panelActionTime.activeSelf}");

        GameScene.PressPlay();
        GameScene.PlayCountdown();
        int second = 0;
        while (Menu.PlayGame && second < 120)
        {
            Engine.Run(1);
            second++;
            Console.WriteLine($"{second,3} s: {CarsGreate.instance.allCars.Count(c => c.gameObject.activeSelf)} cars on the road, score {UI.instance.score.text}, coins {UI.instance.goldGame.text}");
        }
        Console.WriteLine(Menu.PlayGame ? "120 s passed with no crash." : "Crash: the run is over.");
        Console.WriteLine($"Run score {EncriptValue.GetInt("ScoreMap")}; saved record {PlayerSave.GetInt(Score.instance.nameMapGame)}, saved gold {PlayerSave.GetInt("Gold")}");
    }
}
