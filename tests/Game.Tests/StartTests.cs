/*
 * Drives the game through scripted commands and checks the launchers, the first-play story and
 * guide, the saved user record, quitting with the back key and saving on pause. Each test starts a
 * GameRun, passes command strings such as click, run, tree, key and pause to Do, and asserts on
 * the returned text and on the Prefs JSON. Tests that need a restart pass one run's Persistent
 * folder to a new GameRun.Started, so the second launch reads what the first one wrote.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // Issue "Build, CI and the start": the device launcher, the guest login, the editor launcher, saves and the back key.
    public class StartTests
    {
        // A player past the new-player guide: a first launch plays the opening story instead of showing the main panel.
        static GameRun PastGuide() => GameRun.Started(persistent: GameRun.SaveFolder("{\"IsFinishGuide\":{\"i\":1}}"));

        [Fact]
        public void DeviceLauncherShowsBeginGameWithPlay()
        {
            var run = GameRun.Started();
            string tree = run.Do("tree");
            Assert.Contains("BeginGame", tree);
            Assert.Contains("Play [button]", tree);
            Assert.DoesNotContain("Progress", tree);
            Assert.DoesNotContain("log error", run.Do("run 1"));
        }

        [Fact]
        public void NewPlayerPlaysTheFirstStoryThenTheGuideLeadsToPlay()
        {
            var run = GameRun.Started();
            // The 200 steps let the opening story play; the Notice tree then holds the welcome
            // text.
            string output = run.Do("click Play", "run 200", "tree Notice");
            Assert.Contains("MainPanel [hidden]", run.Do("tree HUD"));
            Assert.Contains("Welcome to our little restaurant!", output);
            // The two Continue clicks step through the story, and tapping the guide brings up the
            // main panel. The output collects the HUD and Guide trees.
            output = run.Do("click Continue", "run 20", "click Continue", "run 60", "tree HUD", "click NewbieGuide/Tap", "run 30", "tree Guide");
            Assert.Contains("MainPanel\n", output);
            // Tree output indents by depth from the requested root, so Count under HUD is indented
            // eight spaces here but six under MainPanel.
            Assert.Contains("Level\n        Count \"1\"", output);
            Assert.Contains("Tap Play to start your first level.", output);
            // Appending keeps the guide output, so the error check below covers both the guide
            // steps and the level start.
            output += run.Do("click PlayLevel", "run 30", "tree StartLevel/Title");
            Assert.Contains("Title \"Level 1\"", output);
            Assert.DoesNotContain("log error", output);
            Assert.Contains("userSetting", run.Prefs);

            var second = GameRun.Started(persistent: run.Persistent);
            // CloseQueuedPopups clears waiting popups before the Drama button is clicked.
            output = second.Do("click Play", "run 200", "tree HUD") + second.CloseQueuedPopups() + second.Do("click Hall/Drama", "run 60", "tree Drama/Content/Missions");
            Assert.Contains("MainPanel\n", output);
            Assert.Contains("Title \"Meet Sam\"", output);
            Assert.DoesNotContain("log error", output);
        }
    
        [Fact]
        public void EditorLauncherReachesItsRunningStateWithoutError()
        {
            var run = GameRun.Started("editor");
            Assert.DoesNotContain("log error", run.Do("run 30"));
        }

        [Fact]
        public void UserRecordSurvivesARestart()
        {
            var first = PastGuide();
            first.Do("click Play", "run 120");
            var prefs = JsonNode.Parse(first.Prefs);
            // Each prefs entry keeps its value as a serialized JSON string under "s", so the level
            // is changed by text replacement.
            string user = (string)prefs["userSetting"]["s"];
            Assert.Contains("\"level\":1,", user);
            prefs["userSetting"]["s"] = user.Replace("\"level\":1,", "\"level\":7,");
            // The edited record is written back into the shared folder so that the next launch
            // loads level 7.
            File.WriteAllText(Path.Combine(first.Persistent, "playerprefs.json"), prefs.ToJsonString());

            var second = GameRun.Started(persistent: first.Persistent);
            string output = second.Do("click Play", "run 120", "tree MainPanel");
            Assert.Contains("Level\n      Count \"7\"", output);
        }

        [Fact]
        public void BackKeyInTheHallAsksToQuitAndSureQuitsTheGameAsItSaves()
        {
            var run = PastGuide();
            // The daily login reward is claimed and closed before the back key is pressed.
            run.Do("click Play", "run 120", "click DailyLogin/Content/Get", "run 60", "click DailyLogin/Reward", "run 60");
            string output = run.Do("key Escape", "run 5", "tree MessageBox");
            Assert.Contains("Title \"Quit\"", output);
            // Continue closes the quit box, and the game keeps running after a second Escape.
            output += run.Do("click Continue", "run 30", "key Escape", "run 5");
            Assert.DoesNotContain("the game has quit", output);
            // systemSetting is still absent before the quit, so it is the quit step that writes
            // it.
            Assert.Null(JsonNode.Parse(run.Prefs)["systemSetting"]);
            output += run.Do("click Sure");
            Assert.EndsWith("the game has quit\n", output);
            Assert.DoesNotContain("log error", output);
            // The stored value is itself JSON text, so it is parsed a second time.
            var system = JsonNode.Parse((string)JsonNode.Parse(run.Prefs)["systemSetting"]["s"]);
            Assert.True((int)system["lastOnEndTime"] > 0);   // InGameState.OnApplicationQuit saved
        }

        [Fact]
        public void PausingInTheHallSavesTheTimeTheGameWasLeft()
        {
            var run = GameRun.Started();
            run.Do("click Play", "run 120");
            // Nothing has written systemSetting yet; only the pause below adds it.
            Assert.Null(JsonNode.Parse(run.Prefs)["systemSetting"]);
            run.Do("pause");
            var system = JsonNode.Parse((string)JsonNode.Parse(run.Prefs)["systemSetting"]["s"]);
            Assert.True((int)system["lastOnEndTime"] > 0);
        }
    }
}
