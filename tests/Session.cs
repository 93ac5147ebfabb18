/*
 * Wraps one example Host per test: the constructor builds the host, runs an optional
 * pipe-separated command script, and keeps everything written to the console as Output, while Run
 * executes further commands and returns only their text. Static helpers read that text back: the
 * last status line of a body, regex match counts and a printed position, and they find a live
 * CharacterBody by name. Test parallelization is off for the assembly because Capture swaps the
 * process-wide Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One example host on a new stage; the plugin is loaded once for the whole run.
    /// </summary>
    class Session
    {
        /// <summary>
        /// Shared script that starts a stage, gives items, spawns an ally at (0, 0, 10), aims at it
        /// and presses utility, leaving Yuumi attached to that ally.
        /// </summary>
        public const string Attached = "start|item yuumi 0 3|item yuumi 3 1|spawn ally 0 0 10|item ally1 0 2|aim 0 0 1|wait 0.3|press utility|wait 1";
        Host host;
        public readonly string Output;

        public Session(string commands = "")
        {
            // The host is built inside Capture, so the loading messages come before the command
            // output.
            Output = Capture(() => host = new Host()) + Run(commands);
        }

        public string Run(string commands) => Capture(() =>
        {
            foreach (string line in commands.Split('|', StringSplitOptions.RemoveEmptyEntries))
                host.Run(line);
        });

        static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally keeps later writes going to the real console even when a
                // command throws.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Last throws when no line starts with the body name followed by " (".
        /// </summary>
        public static string Status(string output, string body) => output.Split('\n').Last(l => l.StartsWith(body + " ("));

        public static int Count(string output, string pattern) => Regex.Matches(output, pattern, RegexOptions.Multiline).Count;

        public static Vector3 Position(string status)
        {
            // Reads the "at (x, y, z)" part with invariant-culture numbers, so "at (0, 0.3, 8)"
            // gives (0, 0.3, 8).
            float[] v = Regex.Match(status, @"at \(([^)]*)\)").Groups[1].Value.Split(", ").Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }

        public static CharacterBody Body(string name) => Resources.FindObjectsOfTypeAll<CharacterBody>().Single(b => b.name == name);
    }
}
