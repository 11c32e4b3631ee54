// The scenes, built in code with what the scripts look up. Art is blank; the texts are placeholders.
using TMPro;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Holds the scene builders that Engine.RegisterScene links to names; loading a name runs its
    /// builder.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Build order: Next, Retry and the last level rely on it. Samples is loadable by name only.</summary>
        public static void Register()
        {
            // The order of these calls is the build order.
            Engine.RegisterScene("TitleScreen", TitleScreen);
            Engine.RegisterScene("CST Test", Cst);
            // Both tutorial scenes build the same Tutorial data and differ only in the didactic
            // flag.
            Engine.RegisterScene("TutorialDid", () => Levels.Build(Levels.Tutorial, true, true));
            Engine.RegisterScene("TutorialGE", () => Levels.Build(Levels.Tutorial, true, false));
            Engine.RegisterScene("Level 1", () => Levels.Build(Levels.Level1, false, false));
            Engine.RegisterScene("Level 2", () => Levels.Build(Levels.Level2, false, false));
            Engine.RegisterScene("Level 3", () => Levels.Build(Levels.Level3, false, false));
            Engine.RegisterScene("Samples", Samples, false);
        }

        /// <summary>
        /// The title screen has the main options shown and the level choices hidden, with every
        /// button bound to the MainMenu component.
        /// </summary>
        private static void TitleScreen()
        {
            var eventSystem = EventSystem();
            GameObject transition = TransitionScreen();
            GameObject holder = Obj("MainMenu");
            MainMenu menu = holder.AddComponent<MainMenu>();
            menu.mainOptions = Obj("MainOptions", holder);
            menu.arenaOptions = Obj("ArenaOptions", holder, active: false);
            menu.eventSystem = eventSystem;
            menu.transitionScreen = transition;
            Button("StoryMode", menu.mainOptions, menu.Begin, 0, 2, label: "Story Mode");
            Button("Levels", menu.mainOptions, menu.LevelSelect, 0, 1);
            Button("Quit", menu.mainOptions, menu.QuitGame, 0, 0);
            Button("Level1", menu.arenaOptions, menu.Arena1, 0, 2, label: "Level 1");
            Button("Level2", menu.arenaOptions, menu.Arena2, 0, 1, label: "Level 2");
            Button("Level3", menu.arenaOptions, menu.Arena3, 0, 0, label: "Level 3");
        }

        /// <summary>
        /// Entry i holds the page texts for message i, and their counts must equal cst.pages.
        /// Messages 1 and 3 have a single empty page.
        /// </summary>
        private static readonly string[][] CstPages =
        {
            new[] { "You will see a letter, then a sum to judge True or False.", "Then type every letter shown so far. Press z to practise." },
            new[] { "" },
            new[] { "Practice over.", "Practise again?", "The test now begins: six rounds. Press z." },
            new[] { "" },
            new[] { "Test over. Thank you!", "Press z to go on to the tutorial." },
        };

        private static void Cst()
        {
            EventSystem();
            TransitionScreen();
            Background();
            CSTScript cst = Obj("CST").AddComponent<CSTScript>();
            // Each count bounds the page loop below, which reads CstPages[i][p - 1], so a count
            // larger than its entry throws.
            cst.pages = new[] { 2, 1, 3, 1, 2 };
            // There are six sums, one per round, paired by index with answers.
            cst.operations = new[] { "3 + 4 = 7", "9 - 5 = 3", "6 * 2 = 12", "12 / 3 = 5", "7 + 8 = 15", "10 - 4 = 7" };
            // 1 marks a true sum and -1 a false one. For example, "3 + 4 = 7" is 1 and "9 - 5 = 3"
            // is -1.
            cst.answers = new[] { 1, -1, 1, -1, 1, -1 };
            // Sized to the five entries of pages and CstPages.
            cst.messages = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject message = cst.messages[i] = Obj("Message" + i, active: false);
                GameObject panel = Obj("Panel", message);
                Obj("Arrow", panel, active: false);
                for (int p = 1; p <= cst.pages[i]; p++) Text("Page" + p, panel, CstPages[i][p - 1], active: false);
                // Messages 1 and 3 are the two rounds of sums, each with True and False buttons
                // and a hidden letter input.
                if (i == 1 || i == 3)
                {
                    Text("Text", Obj("Text", panel, active: false), "");
                    Button("True", panel, cst.True, -1, -1, false);
                    Button("False", panel, cst.False, 1, -1, false);
                    GameObject input = Obj("Input", panel, 0, -2, false);
                    // Every change to the input's text is passed to cst.UpdateInput.
                    input.AddComponent<TMP_InputField>().onValueChanged.AddListener(cst.UpdateInput);
                    Text("InputText", panel, "Type the letters in order", 0, -1, false);
                }
                else if (i == 2)
                {
                    // Message 2 asks whether to practise again and gets Yes and No.
                    Button("Yes", panel, cst.Yes, -1, -1, false);
                    Button("No", panel, cst.No, 1, -1, false);
                }
            }
        }

        /// <summary>
        /// A sample scene that fills private fields through Build.Set. Each field name must match
        /// exactly, or GetField returns null and SetValue throws.
        /// </summary>
        private static void Samples()
        {
            EventSystem();
            DropdownSample sample = Obj("DropdownSample").AddComponent<DropdownSample>();
            GameObject result = Text("Result", null, "");
            GameObject plain = Obj("Dropdown");
            GameObject placeholder = Obj("DropdownPlaceholder");
            plain.AddComponent<TMP_Dropdown>();
            // The second dropdown starts at value -1, so nothing is selected.
            placeholder.AddComponent<TMP_Dropdown>().value = -1;
            Set(sample, "text", result.GetComponent<TextMeshProUGUI>());
            Set(sample, "dropdownWithoutPlaceholder", plain.GetComponent<TMP_Dropdown>());
            Set(sample, "dropdownWithPlaceholder", placeholder.GetComponent<TMP_Dropdown>());
            Button("Submit", null, sample.OnButtonClick);
            // The two inputs differ only in their validator.
            Obj("DigitInput").AddComponent<TMP_InputField>().inputValidator = ScriptableObject.CreateInstance<TMP_DigitValidator>();
            Obj("PhoneInput").AddComponent<TMP_InputField>().inputValidator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        }
    }
}
