using System.IO;
using Xunit;

namespace Game.Tests
{
    // Issue "Build, CI and the start": the device launcher, the guest login, the editor launcher, saves and the back key.
    public class StartTests
    {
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
        public void PlayAsGuestShowsMainPanelAndSavesTheUser()
        {
            var run = GameRun.Started();
            string output = run.Do("click Play", "run 120", "tree");
            Assert.DoesNotContain("log error", output);
            Assert.DoesNotContain("BeginGame", output);
            Assert.Contains("MainPanel", output);
            Assert.Contains("Level\n            Count \"1\"", output);
            Assert.Contains("Lives\n            Count \"5\"", output);
            Assert.Contains("userSetting", run.Prefs);
        }
    }
}
