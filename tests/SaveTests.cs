/*
 * Tests the save store. Every kind of value it keeps, from ints to transforms, colours and a
 * dictionary entry, must survive SaveFile and a reload on a fresh start. Single and total deletes
 * must clear the right values, and EncriptValue must add and subtract ints and doubles.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void EveryKindSurvivesSaveFileThenLoadFileOnAFreshInstall()
    {
        Play.Fresh();
        // The folder is kept so that Play.Fresh(folder) can start anew over the same files, and
        // Load then reads what SaveFile(false) wrote.
        string folder = PlayerSaveFile.saveFile;
        var car = new GameObject("Car");
        car.transform.SetPositionAndRotation(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        PlayerSave.SetInt("Gold", 120);
        PlayerSave.SetString("Name", "player");
        PlayerSave.SetFloat("Volume", 0.5f);
        PlayerSave.SetTransform("Car", car.transform);
        PlayerSave.SetArrayFloat("Laps", new List<float> { 1.5f, 2.5f });
        PlayerSave.SetColor("Paint", new Color(0.1f, 0.2f, 0.3f, 0.4f));
        PlayerSave.AddDictionary("Keys", 3);
        PlayerSaveFile.SaveFile(false);

        Play.Fresh(folder);
        PlayerSave.Load();

        Assert.Equal(120, PlayerSave.GetInt("Gold"));
        Assert.Equal("player", PlayerSave.GetString("Name"));
        Assert.Equal(0.5f, PlayerSave.GetFloat("Volume"));
        Transform t = PlayerSave.GetTransform("Car");
        // Transform values are compared to a few decimals because they come back as floats; a
        // 90-degree yaw reads back near 90 in eulerAngles.y.
        Assert.Equal(3, t.position.z, 3);
        Assert.Equal(90, t.eulerAngles.y, 2);
        Assert.Equal(new List<float> { 1.5f, 2.5f }, PlayerSave.GetArrayFloat("Laps"));
        Assert.Equal(0.3f, PlayerSave.GetColor("Paint").b);
        Assert.Equal(3, PlayerSave.GetDictionary("Keys"));
    }

    [Fact]
    public void DeleteIntDeletesAndAllDeleteClearsEveryKind()
    {
        Play.Fresh();
        PlayerSave.SetInt("Gold", 5);
        PlayerSave.SetInt("Rate", 1);
        // Deleting Gold must leave Rate, another int, in place.
        PlayerSave.DeleteInt("Gold");
        Assert.Equal(0, PlayerSave.GetInt("Gold"));
        Assert.Equal(1, PlayerSave.GetInt("Rate"));

        PlayerSave.SetFloat("Volume", 0.5f);
        PlayerSave.SetTransform("Car", new GameObject().transform);
        PlayerSave.SetArrayFloat("Laps", new List<float> { 1 });
        PlayerSave.SetColor("Paint", Color.white);
        PlayerSave.SetDictionary("Keys", 3);
        PlayerSave.AllDelete();
        // Load after AllDelete checks that reloading brings none of the values back.
        PlayerSave.Load();

        Assert.Equal(0, PlayerSave.GetInt("Rate"));
        Assert.Equal(0, PlayerSave.GetFloat("Volume"));
        // A deleted transform is checked by Car missing from transformName.
        Assert.Equal(-1, PlayerSave.transformName.IndexOf("Car"));
        Assert.Empty(PlayerSave.GetArrayFloat("Laps"));
        Assert.Equal(0, PlayerSave.GetColor("Paint").r);
        Assert.Equal(0, PlayerSave.GetDictionary("Keys"));
    }

    [Fact]
    public void EncriptValueAddsAndSubtracts()
    {
        Play.Fresh();
        EncriptValue.AddInt("ScoreMap", 12);
        EncriptValue.AddInt("ScoreMap", 30);
        EncriptValue.MinusInt("ScoreMap", 50);
        EncriptValue.AddDouble("Time", 1.25);
        EncriptValue.MinusDouble("Time", 0.5);

        // 12 + 30 - 50 gives -8, so a total below zero is kept; 1.25 - 0.5 gives 0.75, which
        // doubles hold exactly.
        Assert.Equal(-8, EncriptValue.GetInt("ScoreMap"));
        Assert.Equal(0.75, EncriptValue.GetDouble("Time"));
    }
}
