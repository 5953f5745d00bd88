using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using GameServer;
using Xunit;

namespace Game.Tests
{
    // Issue "Services": the game's server stand-in, sound, logs, statistics, downloads and the debug panel.
    public class ServicesTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Server _server;

        public void Dispose()
        {
            if (_server != null) _server.Stop();
        }

        // A server stand-in on a free loopback port, its data file in the test's folder (written first when given).
        Server StartServer(string data = null, string res = null)
        {
            if (_server != null) _server.Stop();
            Directory.CreateDirectory(_dir);
            string file = Path.Combine(_dir, "server-data.json");
            if (data != null) File.WriteAllText(file, data);
            _server = new Server(file, res);
            _server.Start();
            return _server;
        }

        // The game started on a new device that finds the server through its setting (PlayerPrefs "ServerUrl"), for a
        // player past the new-player guide (which would hide the main panel for the opening story).
        GameRun StartGame(string serverUrl)
        {
            string persistent = Path.Combine(_dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(persistent);
            File.WriteAllText(Path.Combine(persistent, "playerprefs.json"),
                "{\"IsFinishGuide\":{\"i\":1},\"ServerUrl\":{\"s\":\"" + serverUrl + "\"}}");
            return GameRun.Started(persistent: persistent);
        }

        // Runs frames while the server answers, until the tree shows what is awaited (or about five seconds pass).
        static string WaitFor(GameRun run, string text)
        {
            string tree = "";
            for (int i = 0; i < 250 && !tree.Contains(text); i++)
            {
                Thread.Sleep(20);
                tree = run.Do("run 1", "tree");
            }
            return tree;
        }

        // A static member of a game type, read in the run's own load context.
        internal static object Static(GameRun run, string typeName, string member)
        {
            var session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            var game = AssemblyLoadContext.GetLoadContext(session.GetType().Assembly).Assemblies.First(a => a.GetName().Name == "Game");
            var type = game.GetType(typeName, true);
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            var prop = type.GetProperty(member, flags);
            return prop != null ? prop.GetValue(null) : type.GetField(member, flags).GetValue(null);
        }

        internal static object Member(object o, string member)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var prop = o.GetType().GetProperty(member, flags);
            return prop != null ? prop.GetValue(o) : o.GetType().GetField(member, flags).GetValue(o);
        }

        // Job 34: a login saves the player's record on the server; another device logging in with the same id gets
        // the server's record when it is further on than the local one.
        [Fact]
        public void LoginSavesTheRecordOnTheServerAndAnotherDeviceLoadsIt()
        {
            var server = StartServer();
            var run = StartGame(server.Url);
            run.Do("option TestLogin");
            string tree = WaitFor(run, "Thank you for connected Facebook!");
            Assert.Contains("UpdateGame", tree);
            run.Do("click Get");
            tree = WaitFor(run, "Count \"500\"");
            Assert.Contains("Gold\n            Count \"500\"", tree);
            for (int i = 0; i < 100 && !(server.Read().Users.TryGetValue("TEST1", out var saved) && saved.Contains("\"silver\":\"NTAw\"")); i++)
                Thread.Sleep(20);
            string record = server.Read().Users["TEST1"];
            Assert.Contains("\"silver\":\"NTAw\"", record);

            // The server's record is further on (level 3): the second device takes it.
            var data = server.Read();
            data.Users["TEST1"] = record.Replace("\"level\":1,", "\"level\":3,");
            server = StartServer(System.Text.Json.JsonSerializer.Serialize(data, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
            var other = StartGame(server.Url);
            other.Do("option TestLogin");
            tree = WaitFor(other, "Count \"3\"");
            Assert.Contains("Level\n            Count \"3\"", tree);
            Assert.Contains("Gold\n            Count \"500\"", tree);
            Assert.DoesNotContain("UpdateGame", tree);
        }

        // Job 34: a gift code typed in the settings gives its reward once; the server refuses it the second time.
        [Fact]
        public void GiftCodeGivesItsRewardOnce()
        {
            var run = StartGame(StartServer().Url);
            run.Do("click Play", "run 120");
            run.CloseQueuedPopups();   // the day's login reward: 100 gold
            string[] useCode = { "click Setting", "run 30", "click GiftCode", "run 60", "type Input GIFT100", "click OK" };
            run.Do(useCode);
            string tree = WaitFor(run, "Content \"Gift received!\"");
            Assert.Contains("VersionTip\n        Title \"Tip\"\n        Gift\n        Content \"Gift received!\"", tree);
            Assert.Contains("Gold\n            Count \"200\"", tree);

            run.Do("click VersionTip/Close", "run 60");
            run.Do(useCode);
            tree = WaitFor(run, "Content \"This gift code has been used\"");
            Assert.Contains("Content \"This gift code has been used\"", tree);
            Assert.Contains("Gold\n            Count \"200\"", tree);
        }

        // The server refuses a request whose signature does not match (the game's app key differs): the login
        // shows the error and nothing is stored.
        [Fact]
        public void LoginRefusedByTheServerShowsTheError()
        {
            var server = StartServer("{\"AppKey\":\"OTHER_KEY\"}");
            var run = StartGame(server.Url);
            run.Do("option TestLogin");
            string tree = WaitFor(run, "VersionTip");
            Assert.Contains("Content \"error:1\"", tree);
            Assert.Empty(server.Read().Users);
        }

        static string Played(object soundManager)
        {
            var played = (System.Collections.IList)Member(soundManager, "playedSFX");
            return string.Join(",", played.Cast<object>().Select(p => (string)Member(p, "name")));
        }

        // Job 31: the hall loads its sound set and music, a button click plays its SoundFile row's clip (also after a
        // level), and an ad pauses the sound until it closes.
        [Fact]
        public void HallPlaysItsSoundsAndAnAdPausesThem()
        {
            var run = StartGame(StartServer().Url);
            run.Do("click Play", "run 120");
            var sound = Static(run, "ClientCore.SoundManager", "Instance");
            Assert.Equal("HALL", Member(Member(sound, "currentConnection"), "level"));
            Assert.StartsWith("Map_Sounds", (string)Member(Member(Static(run, "GSoundManager", "instance"), "_sceneAudioClips"), "name"));
            Assert.StartsWith("sfx_22", Played(sound));

            run.Do("option TestVideo2");
            Assert.True((bool)Member(sound, "isPaused"));
            Assert.DoesNotContain("log error", run.Do("run 200"));
            Assert.False((bool)Member(sound, "isPaused"));

            // Back in the hall after a won level, a button plays its clip again.
            LevelTests.EnterLevel(run);
            run.Do("drag piece 2,1 0 -100", "run 150", "drag piece 9,1 0 -100");
            run.Until("tree Popup", "Collect [button]");
            run.Do("click Collect", "run 300");
            ((System.Collections.IList)Member(sound, "playedSFX")).Clear();
            run.Do("click Setting");
            Assert.StartsWith("sfx_22", Played(sound));
        }

        // Job 31: music and sound switched off in an earlier session stay off from the start.
        [Fact]
        public void SavedSoundSettingsAreObeyedFromTheStart()
        {
            string persistent = Path.Combine(_dir, "device");
            Directory.CreateDirectory(persistent);
            File.WriteAllText(Path.Combine(persistent, "playerprefs.json"), "{\"ServerUrl\":{\"s\":\"" + StartServer().Url
                + "\"},\"systemSetting\":{\"s\":\"{\\\"bMusicToggle\\\":false,\\\"bEffectMusicToggle\\\":false}\"}}");
            var run = GameRun.Started(persistent: persistent);
            run.Do("click Play", "run 120");
            var sound = Static(run, "ClientCore.SoundManager", "Instance");
            Assert.Null(Member(sound, "currentConnection"));
            Assert.Equal("", Played(sound));
        }

        // Job 33: the guest's registration and the first level's start reach both backends: Adjust (the tracked
        // token) and the stats server (event, player snapshot and level paths); the rate switch comes from the server.
        [Fact]
        public void EventsReachAdjustAndTheStatsServer()
        {
            var server = StartServer();
            var run = StartGame(server.Url);
            run.Do("click Play", "run 120");
            run.CloseQueuedPopups();
            run.Do("click PlayLevel", "run 60", "click Start", "run 200");
            for (int i = 0; i < 100 && !server.Read().Stats.Any(st => st.Path == "level"); i++)
                Thread.Sleep(20);
            var stats = server.Read().Stats;
            Assert.Contains(stats, st => st.Path == "event" && st.Json.Contains("\"event_type\":\"Register\""));
            Assert.Contains(stats, st => st.Path == "playerinfo" && st.Json.StartsWith("{\"level\":1,"));
            Assert.Contains(stats, st => st.Path == "level" && st.Json.StartsWith("{\"type\":0,\"levelId\":1,"));
            var tracked = (System.Collections.IEnumerable)Static(run, "com.adjust.sdk.Adjust", "Tracked");
            Assert.Contains("9rn415", tracked.Cast<object>().Select(e => (string)Member(e, "eventToken")));
            Assert.True((bool)Member(Static(run, "RateManager", "instance"), "enableRate"));   // the rate switch, read on entering
        }

        // Job 32: with the log manager running, the game's log lines go to their type's file and record lines to
        // Record.log; compressing merges them into one .log.lzma file in logzip/, which can be listed and deleted.
        [Fact]
        public void LogsGoToFilesAndAreCompressedIntoLogzip()
        {
            var run = StartGame(StartServer().Url);
            var logs = Static(run, "LogUtil.LogManager", "Singleton");
            logs.GetType().GetMethod("LogRecord").Invoke(logs, new object[] { "moves: 3,4 up" });
            run.Do("click Play", "run 120");
            string folder = Path.Combine(run.Persistent, "log");
            Assert.Contains("moves: 3,4 up", File.ReadAllText(Path.Combine(folder, "Record.log")));
            Assert.Contains("[Log] url:" + _server.Url + "/gameoption", File.ReadAllText(Path.Combine(folder, "Log.log")));
            long logged = Directory.GetFiles(folder).Sum(f => new FileInfo(f).Length);

            logs.GetType().GetMethod("CompressAllLogFiles").Invoke(logs, null);
            Assert.False(Directory.Exists(folder));
            var zips = (string[])logs.GetType().GetMethod("GetLogZipFiles").Invoke(logs, null);
            string zip = Assert.Single(zips);
            Assert.EndsWith(".log.lzma", zip);
            byte[] bytes = File.ReadAllBytes(zip);
            long merged = BitConverter.ToInt64(bytes, 5);   // after the 5 LZMA property bytes: the merged log's length
            Assert.True(merged > logged && bytes.Length < merged);

            logs.GetType().GetMethod("DeleteLogZipFiles").Invoke(logs, null);
            Assert.Null(logs.GetType().GetMethod("GetLogZipFiles").Invoke(logs, null));
        }

        // Job 36: the debug panel lists the SROptions actions and values; an action runs on the game's state at once.
        [Fact]
        public void DebugOptionsListAndRunOnTheGame()
        {
            var run = StartGame(StartServer().Url);
            run.Do("click Play", "run 120");
            string list = run.Do("option");
            Assert.Contains("Add10000Gold\n", list);
            Assert.Contains("level = 1\n", list);
            Assert.Equal("", run.Do("option Add10000Gold", "option AddAP"));
            string tree = run.Do("run 30", "tree");
            Assert.Contains("Gold\n            Count \"10000\"", tree);
            Assert.Contains("LinePower\n            Count \"100\"", tree);
            Assert.Equal("level = 4\n", run.Do("option level 4"));
        }

        // Job 35: a release build reads the version record from the server, downloads the manifest and the bundles
        // it lacks with progress text, then offers Play; the newer version on the server brings the update notice. It
        // has no debug panel.
        [Fact]
        public void ReleaseBuildDownloadsTheBundlesAndSeesTheNewVersion()
        {
            string res = Path.Combine(_dir, "res");
            Directory.CreateDirectory(Path.Combine(res, "Android", "61"));
            File.WriteAllText(Path.Combine(res, "Android", "61", "manifest.dat"), "{\"version\":\"61\",\"bundles\":["
                + "{\"name\":\"ui/prefabs/common\",\"filename\":\"ui_prefabs_common.bundle\",\"fileSize\":2048},"
                + "{\"name\":\"audio/music/main\",\"filename\":\"audio_music_main.bundle\",\"fileSize\":1024}]}");
            File.WriteAllBytes(Path.Combine(res, "Android", "61", "ui_prefabs_common.bundle"), new byte[2048]);
            File.WriteAllBytes(Path.Combine(res, "Android", "61", "audio_music_main.bundle"), new byte[1024]);
            var server = StartServer("{\"VersionCode\":61,\"ResourceVersion\":\"61\"}", res);

            string persistent = Path.Combine(_dir, "device");
            Directory.CreateDirectory(persistent);
            File.WriteAllText(Path.Combine(persistent, "playerprefs.json"), "{\"ServerUrl\":{\"s\":\"" + server.Url + "\"}}");
            var run = new GameRun("game", persistent);
            var session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            AssemblyLoadContext.GetLoadContext(session.GetType().Assembly).Assemblies.First(a => a.GetName().Name == "UnityEngine")
                .GetType("UnityEngine.Player").GetProperty("IsDebugBuild").SetValue(null, false);
            string seen = "", tree = "";
            for (int i = 0; i < 300 && !(tree.Contains("Play [button]") && !tree.Contains("Progress")); i++)
                seen += tree = run.Do("run 1", "tree BeginGame");
            Assert.Contains("LoadText \"Downloading 3.00KB/3.00KB", seen);
            Assert.Contains("Play [button]", seen);
            Assert.Equal(2048, new FileInfo(Path.Combine(persistent, "bundles", "ui_prefabs_common.bundle")).Length);
            Assert.Equal(1024, new FileInfo(Path.Combine(persistent, "bundles", "audio_music_main.bundle")).Length);

            tree = run.Do("click Play", "run 120", "tree");
            Assert.Contains("VersionTip", tree);
            Assert.Contains("Title \"New Version\"", tree);
            Assert.DoesNotContain("Add10000Gold", run.Do("option"));   // no debug panel
        }
    }
}
