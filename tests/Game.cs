// Plays the example's scenes with its commands in a folder of its own that has Results/.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Game
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

        /// <summary>deliver: what Results/to_deliver.txt holds before the game starts.</summary>
        public Game(string deliver = null)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "Results"));
            if (deliver != null) File.WriteAllText(Path.Combine(Dir, "Results", "to_deliver.txt"), deliver);
        }

        /// <summary>Picks Nick, Bridget, Brutus and Colt onto the start tiles (1,1), (1,2), (2,1), (2,2).</summary>
        public const string PickTeam = "press right\npress right\npress right\npress right\npress right\npress right\npress z\npress up\npress z\npress up\npress z\npress up\npress z\n";

        /// <summary>The team picked and started; the cursor stands on Brutus at (2,1).</summary>
        public const string StartTeam = PickTeam + "click GoButton\n";

        /// <summary>Robert (1,1), Doc (1,2), Julia (2,1) and Marcus (2,2) picked and started; the cursor stands on Julia.</summary>
        public const string StartOthers = "press right\npress right\npress right\npress right\npress right\npress right\npress right\npress z\npress up\npress z\npress up\npress z\npress up\npress z\nclick GoButton\n";

        /// <summary>What the game printed while running the commands, one a line.</summary>
        public string Play(string scene, string commands, int seed = 1) => Play(scene, new StringReader(commands), seed);

        /// <summary>Commands made as the game goes: the script reads the scene between them.</summary>
        public string Play(string scene, IEnumerable<string> script, int seed = 1) => Play(scene, new Script(script), seed);

        private string Play(string scene, TextReader commands, int seed)
        {
            string cwd = Directory.GetCurrentDirectory();
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                Directory.SetCurrentDirectory(Dir);
                Console.SetOut(output);
                Example.Player.Play(scene, commands, seed);
            }
            finally
            {
                Console.SetOut(console);
                Directory.SetCurrentDirectory(cwd);
            }
            return output.ToString();
        }

        public string Deliver => Read("to_deliver.txt");

        public string Read(string name)
        {
            string path = Path.Combine(Dir, "Results", name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>The text of an active object of the scene, null when there is none.</summary>
        public static string Text(string name) => GameObject.Find(name)?.GetComponent<TMP_Text>()?.text;

        public static string Outline(string unit) => Example.Player.Name(GameObject.Find(unit).transform.Find("Outline").GetComponent<SpriteRenderer>().color);

        public static UnitController Unit(string name) => GameObject.Find(name).GetComponent<UnitController>();

        private class Script : TextReader
        {
            private readonly IEnumerator<string> steps;
            private readonly Queue<string> lines = new Queue<string>();

            public Script(IEnumerable<string> steps) { this.steps = steps.GetEnumerator(); }

            /// <summary>A step may hold several commands, one a line.</summary>
            public override string ReadLine()
            {
                if (lines.Count == 0 && steps.MoveNext()) foreach (string line in steps.Current.Split('\n')) lines.Enqueue(line);
                return lines.Count > 0 ? lines.Dequeue() : null;
            }
        }

        /// <summary>The text of the last show, from its heading on.</summary>
        public static string LastShow(string output) => output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
    }
}
