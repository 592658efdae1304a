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
    public void Dbg2()
    {
        Play.Run((game, servers) =>
        {
            servers.OpenDefend(0);
            Play.LoginAs(game, "def_hero");
            game.Wait(3);
            game.Press("Close"); game.Wait(1); game.Press("Close"); game.Wait(2);
            var main = UIManager.Instance.GetForm(UIFormId.UIMainForm);
            var dm = Assets.Scripts.Core.Manager.DataManager.Instance;
            var pr = Assets.Scripts.Core.Manager.DefendHomeManager.Instance.GetDefenceProgress();
            _out.WriteLine(main.IsDiscover + " " + dm.IsAutoDefendReady + " " + dm.PlayerData.EnterDefendTime + " " + pr.OpenTime + " " + pr.DefenceOpen() + " " + Assets.Scripts.Core.Manager.GameManager.Instance.CurrentGameMode);
            var st = (System.Collections.IEnumerable)typeof(UIManager).GetField("_formStack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UIManager.Instance);
            foreach (var f in st) _out.WriteLine("stack " + ((Assets.Scripts.UI.Base.BaseForm)f).FormId);
        });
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
