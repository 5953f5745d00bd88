using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // One run of the host in a load context of its own, so each run starts with fresh statics, as a new start of the game does.
    public sealed class GameRun
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(GameRun).Assembly.Location);
        public static readonly string Root = FindRoot();
        public readonly string Persistent;
        readonly object _session;
        readonly MethodInfo _execute;

        public GameRun(string mode, string persistent = null)
        {
            Persistent = persistent ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            var alc = new Isolated();
            var host = alc.LoadFromAssemblyPath(Path.Combine(Bin, "host.dll"));
            var type = host.GetType("Host.Session");
            _session = Activator.CreateInstance(type, mode, Path.Combine(Root, "Assets"), Persistent, false);
            Seed(alc);
            _execute = type.GetMethod("Execute");
            type.GetMethod("Start").Invoke(_session, null);
        }

        // UnityEngine.Random and the game's own unseeded System.Random (ClientCore.Global.Srand, behind the board's refills)
        // get a fixed seed, so that a run repeats as the engine's frames already make it.
        static void Seed(AssemblyLoadContext alc)
        {
            alc.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Random").GetMethod("InitState").Invoke(null, new object[] { 0 });
            var game = alc.LoadFromAssemblyName(new AssemblyName("Game"));
            var srand = (Random)game.GetType("ClientCore.Global").GetField("Srand").GetValue(null);
            var impl = typeof(Random).GetField("_impl", BindingFlags.NonPublic | BindingFlags.Instance);
            impl.SetValue(srand, impl.GetValue(new Random(0)));
        }

        // Starts the game and runs it until the launcher's start job is done.
        public static GameRun Started(string mode = "game", string persistent = null)
        {
            var run = new GameRun(mode, persistent);
            run._session.GetType().GetMethod("RunUntilStarted").Invoke(run._session, new object[] { 900 });
            return run;
        }

        // A new save folder whose PlayerPrefs file holds the given JSON text.
        public static string SaveFolder(string prefsJson)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "playerprefs.json"), prefsJson);
            return dir;
        }

        public string Do(params string[] commands)
        {
            string output = "";
            foreach (var c in commands) output += (string)_execute.Invoke(_session, new object[] { c });
            return output;
        }

        // Closes the popups up (the hall's queue: gift box, lucky wheel, offers; the daily login takes its reward) one by one
        // as a player does, the popup mask keeping the main panel from taps until then.
        public string CloseQueuedPopups()
        {
            string output = "";
            for (int i = 0; i < 10; i++)
            {
                string popups = Do("tree Popup");
                var open = System.Text.RegularExpressions.Regex.Match(popups, @"^  (\w+)\n(    .*\n)*?    Close \[button\]",
                    System.Text.RegularExpressions.RegexOptions.Multiline);
                if (popups.Contains("\n  DailyLogin\n")) output += Do("click DailyLogin/Content/Get", "run 60", "click DailyLogin/Reward", "run 60");
                else if (open.Success) output += Do("click Popup/" + open.Groups[1].Value + "/Close", "run 40");
                else break;
            }
            return output;
        }

        // Runs frames, ten at a time, until the command's output holds the text or the frames are spent: a won level's
        // refills and bonus moves follow the seed it takes from the clock, so its victory (Collect shows 4 s in) comes late or early.
        public string Until(string command, string text, int frames = 1500)
        {
            string output = Do(command);
            for (int i = 0; i < frames && !output.Contains(text); i += 10) output = Do("run 10", command);
            return output;
        }

        public string Prefs => File.ReadAllText(Path.Combine(Persistent, "playerprefs.json"));

        static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            foreach (var start in new[] { Bin, Directory.GetCurrentDirectory(), Path.GetDirectoryName(source) })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
            throw new DirectoryNotFoundException("repository root");
        }

        sealed class Isolated : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(Bin, name.Name + ".dll");
                return File.Exists(path) && !name.Name.StartsWith("System") && !name.Name.StartsWith("Microsoft") && !name.Name.StartsWith("xunit")
                    ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
