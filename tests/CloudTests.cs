/*
 * Tests the cloud save round trip against a local CloudSaveServer, with PlayerSaveCloud.url
 * pointed at it after Play.Fresh. SaveFile uploads the save. LoadCloud then either applies it at
 * once or leaves it for CloudLoadFile. The tests also check which one of LoadCloud's four
 * callbacks fires for a known id, an unknown id and a server that is gone.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CloudTests
{
    static List<string> calls = new List<string>();

    /// <summary>
    /// Clears calls first, so each check sees only this load's callbacks, and runs the engine 1.1
    /// seconds before the caller reads them.
    /// </summary>
    static void LoadCloud(string id, bool autoLoad)
    {
        calls.Clear();
        PlayerSaveCloud.LoadCloud(id, autoLoad, () => calls.Add("okSave"), () => calls.Add("okError"), () => calls.Add("auto"), () => calls.Add("loadSave"));
        Engine.Run(1.1f);
    }

    [Fact]
    public void SaveFileUploadsOnceAtATimeAndLoadCloudBringsTheSaveBack()
    {
        using var server = new CloudSaveServer();
        Play.Fresh();
        PlayerSaveCloud.url = server.url;
        PlayerSave.SetString("PlayerID", "player-1");
        PlayerSave.SetInt("Gold", 250);
        PlayerSave.SetArrayFloat("Laps", new List<float> { 1.5f });
        PlayerSave.SetColor("Paint", Color.white);
        PlayerSave.AddDictionary("Keys", 3);
        PlayerSave.SetFloat("Volume", 0.5f);
        PlayerSave.SetTransform("Car", new GameObject().transform);
        PlayerSaveFile.SaveFile(true);
        // Gold is changed to 999 and saved again at once, yet the cloud later gives back 250, so
        // this second upload is expected to do nothing while the first is in flight.
        PlayerSave.SetInt("Gold", 999);
        PlayerSaveFile.SaveFile(true);
        Engine.Frame();

        PlayerSave.SetInt("Gold", 5);
        LoadCloud("player-1", true);
        Assert.Equal(new[] { "auto" }, calls);
        Assert.Equal(250, PlayerSave.GetInt("Gold"));

        PlayerSave.SetInt("Gold", 5);
        LoadCloud("player-1", false);
        Assert.Equal(new[] { "loadSave" }, calls);
        Assert.Equal(5, PlayerSave.GetInt("Gold"));
        PlayerSaveCloud.CloudLoadFile();
        Assert.Equal(250, PlayerSave.GetInt("Gold"));
    }

    [Fact]
    public void AnUnknownIdCallsOkSaveAndNoServerCallsOkError()
    {
        string url;
        using (var server = new CloudSaveServer())
        {
            Play.Fresh();
            url = PlayerSaveCloud.url = server.url;
            LoadCloud("player-2", true);
            Assert.Equal(new[] { "okSave" }, calls);
        }

        // The server was disposed with its using block, so this load hits a dead url and must call
        // only okError.
        Play.Fresh();
        PlayerSaveCloud.url = url;
        LoadCloud("player-2", true);
        Assert.Equal(new[] { "okError" }, calls);
    }
}
