/*
 * Checks the client's RSA wrapper against a server-side Crypto built from the stub server key, in
 * both directions. Also checks that a setting download from an unreachable host leaves the data
 * manager initialised but marked failed.
 */
using System.IO;
using System.Threading;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Boot")]
public class NetworkTests
{
    [Fact]
    public void RsaCarriesTextsLongerThanOneBlockBothWays()
    {
        var server = new Crypto(File.ReadAllText(Path.Combine(Play.Root(), "stubs", "Server", "server-key.xml")));
        // Ninety repeated characters make the JSON longer than one RSA block, so both sides must
        // split and rejoin blocks.
        var body = "{\"d\":\"" + new string('设', 90) + "\",\"p\":\"secret123\"}";

        Assert.Equal(body, server.Decrypt(RSAControl.Encrypt(body)));
        Assert.Equal(body, RSAControl.Decrypt(server.Encrypt(body)));
    }

    [Fact]
    public void UnreachableResourceHostFailsTheSettingDownload()
    {
        Engine.Reset();
        var data = MonoBehaviourSingleton<DataManager>.Instance;
        data.DownloadSetting("http://127.0.0.1:1/res/1");
        // Up to 500 engine steps 5 ms apart give the refused connection a few real seconds to
        // finish.
        for (int i = 0; i < 500 && !data.IsInitial; i++)
        {
            Engine.Step();
            Thread.Sleep(5);
        }
        Assert.True(data.IsInitial);
        Assert.True(data.InitialFailed);
    }
}
