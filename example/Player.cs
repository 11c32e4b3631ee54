// The start: does the Unity player's part. Registers the scenes, runs the frames and reads
// commands: press KEY, click NAME, type NAME TEXT, pick NAME N, wait SECONDS, show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The console driver. Its flow is Play, then Command for each line, then Show for output, and
    /// Engine.Run advances game time between commands.
    /// </summary>
    public static class Player
    {
        /// <summary>Game time that passes after each command, so the game's 0.2 s input delay is over.</summary>
        public const float Pause = 0.3f;

        /// <summary>
        /// The first argument names the starting scene, with "TitleScreen" as the default. The seed
        /// comes from Environment.TickCount, so two runs differ unless a caller passes a fixed seed
        /// to Play.
        /// </summary>
        public static void Main(string[] args)
            => Play(args.Length > 0 ? args[0] : "TitleScreen", Console.In, Environment.TickCount);

        /// <summary>Starts the scene and runs the commands until the input ends or the game quits.</summary>
        public static void Play(string scene, TextReader commands, int seed)
        {
            // The order matters: the engine is reset with the seed, the scenes are registered so
            // they can be found by name, and then one is loaded. The Run gives it a Pause of time
            // before the first command is read.
            Engine.Reset(seed);
            Scenes.Register();
            Engine.Load(scene);
            Engine.Run(Pause);
            string line;
            // The loop stops when the game asks to quit or when ReadLine returns null at the end
            // of input. Every command is followed by another Pause of game time.
            while (!Engine.QuitRequested && (line = commands.ReadLine()) != null)
            {
                Command(line.Trim());
                Engine.Run(Pause);
            }
        }

        private static void Command(string line)
        {
            // The line is split into at most three parts, so the last part keeps any spaces. For
            // example, "type Name hello world" gives parts[2] = "hello world".
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank line does nothing.
            if (parts.Length == 0) return;
            string arg = parts.Length > 1 ? parts[1] : "";
            // Names with spaces ("Pair Up") may be given whole after click.
            string rest = line.Substring(parts[0].Length).Trim();
            // Anything after the command word other than a known command is reported as unknown.
            switch (parts[0])
            {
                case "press": Input.Press(arg); break;
                // InvariantCulture makes "0.5" parse the same in every locale.
                case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "show": Show(); break;
                case "click":
                    // A button is looked up by everything after "click", so "click Pair Up" finds
                    // "Pair Up", while arg would hold only "Pair".
                    Button button = Find<Button>(rest);
                    if (button == null) Console.WriteLine("No active button " + rest);
                    else if (!button.interactable) Console.WriteLine(rest + " is greyed");
                    else Guard(button.onClick.Invoke);
                    break;
                case "type":
                    // The field is looked up by a single word, and each character of the third
                    // part is typed into it one at a time.
                    TMP_InputField field = Find<TMP_InputField>(arg);
                    if (field == null) Console.WriteLine("No active input field " + arg);
                    else Guard(() => { foreach (char ch in parts.Length > 2 ? parts[2] : "") field.Type(ch); });
                    break;
                case "pick":
                    TMP_Dropdown dropdown = Find<TMP_Dropdown>(arg);
                    if (dropdown == null) Console.WriteLine("No active dropdown " + arg);
                    else dropdown.value = int.Parse(parts[2]);
                    break;
                default: Console.WriteLine("Unknown command: " + line); break;
            }
        }

        /// <summary>As the player does, what a handler throws is logged and the game goes on.</summary>
        private static void Guard(Action action)
        {
            // Exceptions are logged rather than thrown, so one failing handler does not end the
            // command loop.
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Returns the first active object with that exact name that has a T. Inactive objects are
        /// skipped, so buttons in a hidden menu cannot be clicked.
        /// </summary>
        private static T Find<T>(string name) where T : Component
            => Engine.SceneObjects.Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>The screen as text.</summary>
        public static void Show()
        {
            // Only objects active in the hierarchy are printed.
            var live = Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList();
            Console.WriteLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.timeSinceLevelLoad.ToString("0.00", CultureInfo.InvariantCulture) + " s");
            TileMap map = live.Select(g => g.GetComponent<TileMap>()).FirstOrDefault(m => m != null);
            // The map a row a line from the top: '.' ground, '^' ground with defense and elevation, '#' wall.
            for (int y = (map?.mapSizeY ?? 0) - 1; y >= 0; y--)
                Console.WriteLine("Map " + string.Concat(Enumerable.Range(0, map.mapSizeX).Select(x => map.getMoveCost(x, y) >= 8 ? '#' : map.getElevation(x, y) > 0 ? '^' : '.')));
            // Tile prints the cursor's world position.
            GameObject cursor = live.FirstOrDefault(g => g.name == "Cursor");
            if (cursor != null) Console.WriteLine("Cursor " + Tile(cursor));
            // Each object may print several lines, one for each kind of component it carries.
            foreach (GameObject g in live)
            {
                TMP_Text text = g.GetComponent<TMP_Text>();
                Button button = g.GetComponent<Button>();
                Transform parent = g.transform.parent;
                // A text whose parent has a Button is not printed, so a button's label does not
                // appear a second time under its own name.
                if (button != null)
                    Console.WriteLine("Button " + g.name + (button.interactable ? "" : " (greyed)"));
                else if (text != null && (parent == null || parent.GetComponent<Button>() == null))
                    Console.WriteLine("Text " + g.name + ": " + text.text.Replace("\n", " | "));
                if (g.GetComponent<TMP_InputField>() is TMP_InputField field) Console.WriteLine("Input " + g.name + ": " + field.text);
                if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) Console.WriteLine("Dropdown " + g.name + ": " + dropdown.value);
                // The float text is labelled by its parent's name, which prints as empty when
                // there is no parent.
                if (g.GetComponent<TextMesh>() is TextMesh mesh) Console.WriteLine("Float over " + parent?.name + ": " + mesh.text.Trim());
                // Units are printed only when tagged "Unit" or "Enemy". This line expects a
                // SpriteRenderer and an "Outline" child, as Units.Make provides.
                if (g.GetComponent<UnitController>() is UnitController u && (g.tag == "Unit" || g.tag == "Enemy"))
                    Console.WriteLine($"Unit {g.name} [{g.tag}] {Tile(g)} HP {u.currentHP}/{u.HP} MP {u.currentMP}/{u.MP} Atk {u.attack} Mag {u.mAttack} Def {u.defense} Res {u.mDefense} Mov {u.movement} Rng {u.range} moves {u.hasMoved} actions {u.hasActed} colour {Name(g.GetComponent<SpriteRenderer>().color)} outline {Name(g.transform.Find("Outline").GetComponent<SpriteRenderer>().color)}");
            }
            // A tile counts as lit when its sprite colour is anything but white.
            var lit = live.Where(g => g.tag == "Tile" && g.GetComponent<SpriteRenderer>().color != Color.white).Select(Tile).ToList();
            if (lit.Count > 0) Console.WriteLine("Lit " + string.Join(" ", lit));
        }

        /// <summary>
        /// Uses the world position, not the local one.
        /// </summary>
        private static string Tile(GameObject g) => "(" + g.transform.position.x + ", " + g.transform.position.y + ")";

        /// <summary>The name show prints for a colour; the tests read colours with it too.</summary>
        public static string Name(Color c)
        {
            // Each check needs an exact colour match. Any colour not listed falls through to
            // Color.ToString.
            if (c == Color.white) return "white";
            if (c == Color.grey) return "grey";
            if (c == Color.black) return "black";
            if (c == Color.red) return "red";
            if (c == new Color(104f / 255f, 197f / 255f, 243f / 255f)) return "lightblue";
            if (c == new Color(0, 0.5f, 0)) return "green";
            return c.ToString();
        }
    }
}
