/*
 * Both tests drive HttpClient by stepping frames through Frames: a failing request must report
 * code -1 with null data only after three tries, and a request made outside the game scene must
 * never reach the server.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Assets.Scripts.NetWork;
using LitJson;
using UnityEngine;
using Xunit;

// The in-game request queue (HttpClient → GetNetRequest → HttpHelper) against a game server that fails every request.
[Collection("Boot")]
public class HttpClientTests
{
    [Fact]
    public void FailedRequestEndsWithCodeMinusOneOnlyAfterTheRetries()
    {
        var codes = new List<int>();
        JsonData ret = new JsonData();
        var triesAtCallBack = 0;
        using (var server = new TestServer(path => null))
        {
            Engine.Reset();
            HttpClient.Instance.Init();
            // IsInGameScene is static, so the finally block resets it for the other tests in the
            // collection.
            HttpClient.IsInGameScene = true;
            try
            {
                HttpClient.Instance.GetRequest(server.Root + "/user/info", (code, data) => { codes.Add(code); ret = data; triesAtCallBack = server.Paths.Length; }, new Dictionary<string, string>());
                Frames(300, () => codes.Count > 0);
                // Thirty more frames with a condition that is never true let any second callback
                // show up in codes.
                Frames(30, () => false);
            }
            finally { HttpClient.IsInGameScene = false; }
        }
        Assert.Equal(new[] { -1 }, codes);
        Assert.Null(ret);
        // triesAtCallBack records server.Paths at callback time, so this checks that three
        // requests were made before the callback.
        Assert.Equal(3, triesAtCallBack);
    }

    [Fact]
    public void RequestOutsideTheGameSceneIsDropped()
    {
        var called = false;
        using (var server = new TestServer(path => null))
        {
            Engine.Reset();
            HttpClient.Instance.Init();
            HttpClient.Instance.GetRequest(server.Root + "/user/info", (code, data) => called = true, new Dictionary<string, string>());
            Frames(100, () => called);
            Assert.Empty(server.Paths);
        }
        Assert.False(called);
    }

    // Runs frames (with a little real time for the sockets) until done() or the count is used up.
    internal static void Frames(int count, Func<bool> done)
    {
        // done() is checked before each step, so a condition that already holds runs no frames.
        for (int i = 0; i < count && !done(); i++)
        {
            Engine.Step();
            Thread.Sleep(5);
        }
    }
}
