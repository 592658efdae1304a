/*
 * Drives the tutorial manager against a TestServer that stores each section index it receives and
 * answers with all of them, so whether the master is present follows the server's list. State is
 * reset first, and the scene flag and connection are restored in finally for the next test in the
 * Boot collection.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.NetWork;
using Assets.Scripts.Tutorial;
using UnityEngine;
using Xunit;

[Collection("Boot")]
public class TutorialTests
{
    // A finished section is recorded at once and sent to /user/guide (once); the master is there from the end of its
    // "appear" section to the end of its "leave" section, by the list the server answers.
    [Fact]
    public void CompletedSectionIsSentOnceAndTheMasterStaysBetweenAppearAndLeave()
    {
        var done = new List<int>();
        using (var server = new TestServer(path =>
        {
            // A request for /user/guide?i=5 adds 5, and the answer's ret then lists every index
            // received so far, as [5] and then [5,6].
            lock (done) done.Add(int.Parse(path.Substring(path.IndexOf("?i=") + 3)));
            lock (done) return "{\"err\":0,\"ret\":[" + string.Join(",", done) + "]}";
        }))
        {
            Engine.Reset();
            MonoBehaviourSingleton<DataManager>.Instance.Reset();
            var tutorial = MonoBehaviourSingleton<TutorialManager>.Instance;
            tutorial.Init();
            ConnectServer.Instance.Reset(server.Root, new Dictionary<string, string>(), new Dictionary<string, string>());
            HttpClient.IsInGameScene = true;
            try
            {
                Assert.False(tutorial.HasMaster);
                tutorial.CompleteSection(TutorialSection.MasterAppear, 0f);
                Assert.True(tutorial.IsTutorialComplete(TutorialSection.MasterAppear));
                HttpClientTests.Frames(300, () => tutorial.HasMaster);
                Assert.True(tutorial.HasMaster);
                // Completing the same section a second time sends nothing: the server sees one
                // request per section, as the path check below shows.
                tutorial.CompleteSection(TutorialSection.MasterAppear, 0f);
                tutorial.CompleteSection(TutorialSection.MasterLeave, 0f);
                HttpClientTests.Frames(300, () => !tutorial.HasMaster);
                Assert.False(tutorial.HasMaster);
                Assert.Equal(new[] { "/user/guide?i=5", "/user/guide?i=6" }, server.Paths);
            }
            finally
            {
                HttpClient.IsInGameScene = false;
                ConnectServer.Instance.DisConnectServer();
            }
        }
    }
}
