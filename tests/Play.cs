using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh session, as Unity's play mode starts one: the statics of the engine
/// stand-in and of the game back at their start, the save in a new temporary folder.
/// </summary>
static class Play
{
    static Dictionary<FieldInfo, object> start;

    /// <summary>
    /// Every static field back at the value it started with; a collection or other object that
    /// can be made anew starts empty again.
    /// </summary>
    public static void Fresh(string saveFolder = null)
    {
        start ??= typeof(GameObject).Assembly.GetTypes().Concat(typeof(Menu).Assembly.GetTypes())
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));
        foreach ((FieldInfo field, object value) in start)
        {
            bool renew = value != null && !(value is string) && !value.GetType().IsValueType && value.GetType().GetConstructor(Type.EmptyTypes) != null;
            field.SetValue(null, renew ? Activator.CreateInstance(value.GetType()) : value);
        }
        UnityEngine.Random.InitState(1);
        PlayerSaveFile.saveFile = saveFolder ?? Directory.CreateTempSubdirectory().FullName;
    }

    /// <summary>
    /// Loads the scene and runs frames until the pool of cars is built and Menu.StartCar has run.
    /// </summary>
    public static void Scene(Action beforeLoad = null, string saveFolder = null)
    {
        Fresh(saveFolder);
        beforeLoad?.Invoke();
        GameScene.Load();
        while (CarsGreate.instance.carPool.Count < 50)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// A run under way: Play pressed and the countdown over.
    /// </summary>
    public static void Run(Action beforeLoad = null)
    {
        Scene(beforeLoad);
        GameScene.PressPlay();
        GameScene.PlayCountdown();
    }

    public static void Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 1 / 60f)
        {
            Engine.Frame();
        }
        Assert.True(done(), $"not within {seconds} s of game time");
    }

    public static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Single();

    /// <summary>
    /// A press at one screen point and a release at another, a frame each way.
    /// </summary>
    public static void Touch(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.buttonDown = Input.button = true;
        Engine.Frame();
        Input.mousePosition = to;
        Engine.Frame();
        Input.button = false;
        Input.buttonUp = true;
        Engine.Frame();
    }
}
