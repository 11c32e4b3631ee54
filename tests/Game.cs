// Plays the example's scenes with its commands in a folder of its own that has Results/.
using System;
using System.IO;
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

        /// <summary>What the game printed while running the commands, one a line.</summary>
        public string Play(string scene, string commands, int seed = 1)
        {
            string cwd = Directory.GetCurrentDirectory();
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                Directory.SetCurrentDirectory(Dir);
                Console.SetOut(output);
                Example.Player.Play(scene, new StringReader(commands), seed);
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

        /// <summary>The text of the last show, from its heading on.</summary>
        public static string LastShow(string output) => output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
    }
}
