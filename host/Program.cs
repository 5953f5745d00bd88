/*
 * Parses the mode and flags, builds a Session at the nearest folder holding Assets and
 * Game.csproj, starts it and runs frames until the start screen is up. Commands then come from the
 * console one at a time. When input is redirected, they come from lines read in full beforehand,
 * each echoed after a prompt. The loop ends at end of input or when the game asks to quit, and a
 * last quit is always sent.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Host
{
    // Starts the game ("game") or the level editor ("editor") and reads commands from standard input between frames.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "game";
            if (mode != "game" && mode != "editor")
            {
                Console.Error.WriteLine("usage: host game|editor [-v] [--release]");
                return 2;
            }
            // The executable's folder is searched first, and the working directory only when that
            // finds no root.
            string root = Session.FindRoot(AppContext.BaseDirectory) ?? Session.FindRoot(Directory.GetCurrentDirectory());
            string persistent = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH") ?? Path.Combine(root, ".persistent");
            var session = new Session(mode, Path.Combine(root, "Assets"), persistent, Array.IndexOf(args, "-v") >= 0);
            UnityEngine.Player.IsDebugBuild = Array.IndexOf(args, "--release") < 0;
            session.Start();

            var lines = new List<string>();
            bool interactive = !Console.IsInputRedirected;
            // Redirected input is read to its end before the session runs any frame, so the whole
            // script of commands is known up front.
            if (!interactive)
            {
                string l;
                while ((l = Console.In.ReadLine()) != null) lines.Add(l);
            }
            session.RunUntilStarted();
            // With no scripted commands the UI tree is printed. A non-interactive run ends there,
            // and an interactive one goes on to the prompt.
            if (lines.Count == 0)
            {
                Console.Out.Write(session.Execute("tree"));
                if (!interactive) return 0;
            }
            while (true)
            {
                string line;
                if (interactive)
                {
                    Console.Out.Write("> ");
                    line = Console.In.ReadLine();
                    if (line == null) break;
                }
                else
                {
                    if (lines.Count == 0) break;
                    line = lines[0];
                    lines.RemoveAt(0);
                    // Scripted commands are echoed with the prompt so the output reads like an
                    // interactive transcript.
                    Console.Out.WriteLine("> " + line);
                }
                Console.Out.Write(session.Execute(line));
                if (UnityEngine.Player.QuitRequested) break;   // the game quit (Application.Quit, or the quit command)
            }
            session.Execute("quit");   // the player closes: a game still running quits first
            return 0;
        }
    }
}
