using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.NetWork;
using UnityEngine;
using Xunit;

[Collection("Boot")]
public class DataManagerTests
{
    // The server's day (from the account server's /server/day): the first reading and the same day again are no new day;
    // a changed day is.
    [Fact]
    public void OnlyAChangedServerDayIsANewDay()
    {
        var day = 3;
        var root = UrlData.urlRoot;
        // The answer reads day at each request, so the later change to 4 reaches the next reply;
        // other paths get null.
        using (var server = new TestServer(path => path == UrlData.url_Day ? "{\"err\":0,\"ret\":" + day + "}" : null))
        {
            Engine.Reset();
            UrlData.urlRoot = server.Root;
            ConnectServer.Instance.Reset("http://127.0.0.1:1", new Dictionary<string, string>(), new Dictionary<string, string>());
            HttpClient.IsInGameScene = true;
            try
            {
                var data = MonoBehaviourSingleton<DataManager>.Instance;
                data.Reset();
                var newDays = 0;
                data.OnNewDay += () => newDays++;
                data.CheckServerDay();
                // Up to 300 frames for the first reply. A first reading sets ServerDay without
                // counting as a new day.
                HttpClientTests.Frames(300, () => data.ServerDay == 3);
                data.CheckServerDay();
                // The second reply must reach the server before the count is checked. Its
                // condition never holds, so all 10 following frames run and the reply is handled.
                HttpClientTests.Frames(300, () => server.Paths.Length == 2);
                HttpClientTests.Frames(10, () => false);
                Assert.Equal(0, newDays);
                day = 4;
                data.CheckServerDay();
                HttpClientTests.Frames(300, () => data.ServerDay == 4);
                Assert.Equal(1, newDays);
            }
            finally
            {
                // These are static, so the finally restores them whatever failed, and later tests
                // in the Boot collection start from the defaults.
                HttpClient.IsInGameScene = false;
                ConnectServer.Instance.DisConnectServer();
                UrlData.urlRoot = root;
            }
        }
    }

    // A boss win passes the level: the next one starts at its first wave, and the history keeps the furthest level.
    [Fact]
    public void PassingALevelStartsTheNextAtWaveZero()
    {
        Engine.Reset();
        var data = MonoBehaviourSingleton<DataManager>.Instance;
        data.Reset();
        // A wave other than 0 makes the reset to wave 0 show.
        data.PlayerData.SetPlayerWave(10);
        data.PassLevel(2);
        Assert.Equal(2, (int)data.PlayerData.PlayerLevelId);
        Assert.Equal(0, (int)data.PlayerData.PlayerLevelWave);
        Assert.Equal(2, data.PlayerData.HistoryMaxLevel);
    }
}
