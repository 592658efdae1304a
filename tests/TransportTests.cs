using System;
using System.Linq;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

[Collection("Boot")]
public class TransportTests
{
    private readonly ITestOutputHelper _out;
    public TransportTests(ITestOutputHelper o) { _out = o; }

    private void Dump(Transform t, string indent)
    {
        var text = t.GetComponent<Text>();
        _out.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (off)") + (text != null ? " \"" + text.text + "\"" : ""));
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), indent + "  ");
    }

    [Fact]
    public void Dbg()
    {
        Play.Run(game =>
        {
            Play.LoginAs(game, "esc_hero");
            game.Wait(3);
            Assert.True(game.Press("Transport"));
            Play.Until(game, "[UITransportFinishForm]");
            Dump(UIManager.Instance.GetForm(UIFormId.UITransportFinishForm).transform, "");
        });
    }
}
