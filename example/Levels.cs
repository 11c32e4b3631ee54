// The levels and tutorials: map, cursor, menus, texts, the GameManager's scripts and the units.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public class LevelData
    {
        /// <summary>Rows from the top (y = 7) down: '.' ground, '^' ground with defense and elevation, '#' wall.</summary>
        public string[] grid;
        /// <summary>
        /// Copied into game.turns by Build.
        /// </summary>
        public int turns;
        /// <summary>
        /// Build passes each entry to Units.Make with the tag "Enemy", so these units are made
        /// directly and are never prefabs.
        /// </summary>
        public UnitStats[] enemies;
    }

    public static class Levels
    {
        /// <summary>
        /// These two sizes set the TileMap's size and bound the tile loop in Build. Every grid must
        /// therefore have Height strings of at least Width characters, or the indexing in Build
        /// throws.
        /// </summary>
        public const int Width = 10, Height = 8;

        /// <summary>
        /// Both tutorial scenes use this data. Each enemy takes the arguments (name, dmgTag, x, y,
        /// hp, power, defense, mDefense, range); for example, Dummy stands at (4, 1) with 15 HP,
        /// and because it is physical its power of 5 becomes attack.
        /// </summary>
        public static readonly LevelData Tutorial = new LevelData
        {
            turns = 9,
            grid = new[] { "..........", "..........", "......#...", "..........", "....^.....", "....^.....", "..........", ".........." },
            enemies = new[] { Units.Enemy("Dummy", "physical", 4, 1, 15, 5, 1, 1, 1), Units.Enemy("Wisp", "magical", 5, 3, 12, 5, 0, 2, 2) },
        };

        /// <summary>
        /// In this grid the walls sit in rows 1 and 2 from the top at column 6, which Build places
        /// at tiles (6, 6) and (6, 5).
        /// </summary>
        public static readonly LevelData Level1 = new LevelData
        {
            turns = 8,
            grid = new[] { "..........", "......#...", "......#...", "....^.....", "...#^^....", "..........", "..........", ".........." },
            enemies = new[] { Units.Enemy("Raider", "physical", 4, 1, 14, 6, 1, 0, 1), Units.Enemy("Mystic", "magical", 5, 3, 12, 6, 0, 2, 2) },
        };

        /// <summary>
        /// Level 2 adds a third enemy. Each enemy's x and y must fall inside Width by Height to
        /// stand on the map.
        /// </summary>
        public static readonly LevelData Level2 = new LevelData
        {
            turns = 8,
            grid = new[] { "..........", "...#......", "...#...^^.", "........^.", "..........", ".....#....", "..........", ".........." },
            enemies = new[] { Units.Enemy("Raider", "physical", 5, 1, 16, 7, 2, 0, 1), Units.Enemy("Mystic", "magical", 7, 4, 14, 7, 0, 2, 2), Units.Enemy("Brute", "physical", 8, 5, 18, 8, 2, 1, 1) },
        };

        /// <summary>
        /// Level 3 has four enemies and two elevated columns. Its top row holds a '^' at column 7,
        /// which becomes tile (7, 7).
        /// </summary>
        public static readonly LevelData Level3 = new LevelData
        {
            turns = 9,
            grid = new[] { ".......^..", "..#....^..", "..#.......", "......#...", "....^.....", "....^.....", "......#...", ".........." },
            enemies = new[] { Units.Enemy("Raider", "physical", 5, 1, 18, 7, 2, 1, 1), Units.Enemy("Mystic", "magical", 7, 3, 15, 8, 1, 3, 2), Units.Enemy("Brute", "physical", 7, 7, 20, 8, 3, 1, 1), Units.Enemy("Seer", "magical", 8, 5, 15, 8, 1, 3, 2) },
        };

        /// <summary>
        /// Four start positions near the bottom-left corner, given to the CharacterSelection as
        /// startPos. The count matches the "Select your Team: 0/4" text.
        /// </summary>
        public static readonly Vector3[] StartTiles = { new Vector3(1, 1, 0), new Vector3(1, 2, 0), new Vector3(2, 1, 0), new Vector3(2, 2, 0) };

        /// <summary>
        /// Builds a whole level scene in one fixed order: event system and transition screen,
        /// cursor object, GameManager components, float-text prefab, tile map, HUD texts, menus,
        /// end and pause screens, unit picking, then field wiring, optional tutorial screens and
        /// finally the units. Buttons bind to methods of the components added near the top, so
        /// those components must exist before any menu is built.
        /// </summary>
        public static void Build(LevelData data, bool tutorial, bool didactic)
        {
            // The one EventSystem is kept so it can be handed to the PopUpSystem, the
            // GameController and the CharacterSelection below.
            var eventSystem = EventSystem();
            // The returned object is not kept.
            TransitionScreen();
            // The cursor starts before the GameManager, so its MovePoint is unparented before a tutorial starts combat.
            GameObject cursorObject = Obj("Cursor", null, 5, 1);
            // Four controller components share this single GameManager object, and every menu
            // button below is bound to one of their instances.
            GameObject manager = Obj("GameManager");
            GameController game = manager.AddComponent<GameController>();
            ActionController actions = manager.AddComponent<ActionController>();
            PopUpSystem pop = manager.AddComponent<PopUpSystem>();
            CharacterSelection selection = manager.AddComponent<CharacterSelection>();

            // A shared float-text template. It is given to the GameController, the
            // ActionController and every hero ability.
            GameObject floatText = Obj("FloatText");
            floatText.AddComponent<TextMesh>();
            floatText.AddComponent<FloatText>();
            Engine.MakePrefab(floatText);

            // The map object is created unparented at the origin, so each tile's local position
            // (x, y) is also its world position.
            GameObject map = Obj("Map");
            TileMap tileMap = map.AddComponent<TileMap>();
            tileMap.mapSizeX = Width;
            tileMap.mapSizeY = Height;
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                {
                    // The name joins the two single digits, for example x = 3, y = 5 gives
                    // "Tile35". It stays unique only while Width and Height are at most 10. The
                    // "Tile" tag is what Player.Show filters on when it lists lit tiles.
                    GameObject tile = Obj("Tile" + x + y, map, x, y, tag: "Tile");
                    tile.AddComponent<SpriteRenderer>();
                    tile.AddComponent<BoxCollider2D>();
                    TileType type = tile.AddComponent<TileType>();
                    // The grid is written from the top, so the row is flipped. For example, y = 0
                    // reads grid[7], and the Tutorial's '#' in grid[2] at x = 6 lands on tile (6,
                    // 5).
                    char kind = data.grid[Height - 1 - y][x];
                    // A wall costs 8, raised ground 2, and plain ground 1. Player.Show turns a
                    // cost of 8 or more back into '#' and an elevation above 0 into '^'.
                    type.movementCost = kind == '#' ? 8 : kind == '^' ? 2 : 1;
                    type.defenses = kind == '^' ? 1 : 0;
                    type.elevation = kind == '^' ? 1 : 0;
                }

            // Both screens start hidden. They are created before the CursorController is set up so
            // that it can be given references to them.
            GameObject pauseMenu = Obj("PauseMenu", active: false);
            GameObject statusScreen = Obj("StatusScreen", active: false);
            // The cursor's components are added only now, after the GameManager exists, even
            // though the Cursor object was created earlier.
            CursorController cursor = cursorObject.AddComponent<CursorController>();
            BoxCollider2D cursorBox = cursorObject.AddComponent<BoxCollider2D>();
            // The trigger is half a tile across, the same size as every Hitbox.
            cursorBox.isTrigger = true;
            cursorBox.size = new Vector2(0.5f, 0.5f);
            cursor.cursorSpeed = 10;
            // MovePoint is a child of the cursor.
            cursor.movePoint = Obj("MovePoint", cursorObject).transform;
            cursor.map = map;
            cursor.manager = manager;
            cursor.pauseMenu = pauseMenu;
            cursor.statusScreen = statusScreen;

            // Both arrows are parked at x = -1000, far off the map.
            Obj("LeftArrow", null, -1000).AddComponent<SpriteRenderer>();
            Obj("RightArrow", null, -1000).AddComponent<SpriteRenderer>();
            // The Pointer shares x = 20 with every menu button, so it moves only in y between
            // them.
            Obj("Pointer", null, 20);
            // None of these texts is assigned to a field here.
            Text("TurnsText", null, "Turns:");
            Text("Turns", null, "");
            GameObject banner = Obj("PlayerEnemy");
            banner.AddComponent<Animator>();
            Text("Banner", banner, "");
            // The attack screen starts hidden and is handed to the ActionController.
            GameObject attackScreen = Text("AttackScreen", null, "", active: false);
            Text("ElevText", null, "0");
            Text("DefenseText", null, "0");
            Text("MoveCostText", null, "0");
            Text("TeamSelect", null, "Select your Team: 0/4");

            // Menus: buttons stacked by y, so the Pointer moves between their heights.
            pop.popUpMenu = Obj("ActionMenu", active: false);
            // List order follows height: Wait sits at index 0 and y 0, and Move at index 3 and y
            // 3.
            pop.btns = new List<GameObject>
            {
                Button("Wait", pop.popUpMenu, actions.Wait, 20, 0),
                Button("Skills", pop.popUpMenu, actions.Sync, 20, 1),
                Button("Attack", pop.popUpMenu, actions.Attack, 20, 2),
                Button("Move", pop.popUpMenu, actions.Move, 20, 3),
            };
            // Items sits at y = -1 and is left out of btns.
            Button("Items", pop.popUpMenu, actions.Inventory, 20, -1);
            pop.syncMenu = Obj("SyncMenu", active: false);
            // Here too each button's index equals its y.
            pop.syncBtns = new List<GameObject>
            {
                Button("Chain", pop.syncMenu, actions.Chain, 20, 0),
                Button("Pair Up", pop.syncMenu, actions.PairUp, 20, 1),
                Button("Skills", pop.syncMenu, actions.OpenSkills, 20, 2),
            };
            pop.skillsMenu = Obj("SkillsMenu", active: false);
            // This list runs in reverse: Skill1 is at index 0 but stands at y = 3, and Skill4 is
            // at index 3 and y 0.
            pop.skillBtns = new List<GameObject>
            {
                Button("Skill1", pop.skillsMenu, actions.Skill1, 20, 3), Button("Skill2", pop.skillsMenu, actions.Skill2, 20, 2),
                Button("Skill3", pop.skillsMenu, actions.Skill3, 20, 1), Button("Skill4", pop.skillsMenu, actions.Skill4, 20, 0),
            };
            pop.inventoryMenu = Obj("InventoryMenu", active: false);
            // All four slots stand at the same spot, y = 0.
            pop.itemBtns = new List<GameObject>
            {
                Button("InvSlot1", pop.inventoryMenu, actions.Item1, 20, 0), Button("InvSlot2", pop.inventoryMenu, actions.Item2, 20, 0),
                Button("InvSlot3", pop.inventoryMenu, actions.Item3, 20, 0), Button("InvSlot4", pop.inventoryMenu, actions.Item4, 20, 0),
            };
            pop.itemMenu = Obj("ItemMenu", active: false);
            Button("UseButton", pop.itemMenu, actions.SelectItem, 20, 0, label: "Use");
            pop.chainMenu = Obj("ChainMenu", active: false);
            // ChainLead gets a null handler, so Build.Button adds no listener to it. Execute is
            // the fifth entry, at index 4.
            pop.chainBtns = new List<GameObject>
            {
                Button("ChainLead", pop.chainMenu, null, 20, 0), Button("ChainUnit1", pop.chainMenu, actions.SyncMember1, 20, 0),
                Button("ChainUnit2", pop.chainMenu, actions.SyncMember2, 20, 0), Button("ChainUnit3", pop.chainMenu, actions.SyncMember3, 20, 0),
                Button("ExecuteButton", pop.chainMenu, actions.SyncGo, 20, 0, label: "Execute"),
            };
            // Starts as an empty list.
            pop.chainUse = new List<GameObject>();
            pop.eventSystem = eventSystem;

            // Next stands at y 0 and Retry one step lower.
            GameObject endScreen = Obj("EndScreen", active: false);
            Text("EndText", endScreen, "");
            Button("NextButton", endScreen, game.Next, 0, 0, label: "Next");
            Button("RetryButton", endScreen, game.Retry, 0, -1, label: "Retry");

            // The PauseMenu component sits on the hidden pause object and holds a reference to
            // that same object. Its buttons run from Resume at y 2 down to Quit at y -2.
            PauseMenu pause = pauseMenu.AddComponent<PauseMenu>();
            pause.pauseMenu = pauseMenu;
            Button("ResumeButton", pauseMenu, cursor.Resume, 0, 2, label: "Resume");
            Button("EndTurnButton", pauseMenu, cursor.EndTurn, 0, 1, label: "End Turn");
            Button("RestartButton", pauseMenu, game.Retry, 0, 0, label: "Retry");
            Button("BackButton", pauseMenu, pause.BackMenu, 0, -1, label: "Main Menu");
            Button("QuitButton", pauseMenu, pause.QuitGame, 0, -2, label: "Quit");

            // The Image, the RawImage on the Sprite child and the two texts make up the status
            // screen.
            statusScreen.AddComponent<Image>();
            Obj("Sprite", statusScreen).AddComponent<RawImage>();
            Text("Stats", statusScreen, "");
            Text("Skills", statusScreen, "");

            // Unit picking is announced by this text.
            GameObject pickUnit = Text("PickUnit", null, "Pick your units");
            // Go stands in PickUnit, which combat hides and a reset shows again.
            GameObject go = Button("GoButton", pickUnit, selection.StartCombat, 12, 7, false, "Go!");
            // The cursor can press Go through this trigger.
            Hitbox(go);

            // The game starts on the player's turn.
            game.playerTurn = true;
            game.tutorialMap = tutorial;
            game.didactic = didactic;
            game.turns = data.turns;
            game.floatText = floatText;
            game.endScreen = endScreen;
            game.eventSystem = eventSystem;
            game.victory = new AudioClip();
            game.defeat = new AudioClip();
            actions.map = map;
            actions.cursor = cursorObject;
            actions.manager = manager;
            actions.attackScreen = attackScreen;
            actions.floatText = floatText;
            selection.startPos = StartTiles;
            selection.cursor = cursorObject;
            selection.startBtn = go;
            selection.pickUnit = pickUnit;
            selection.eventSystem = eventSystem;
            // The hero prefabs are built here, and each one gets the shared float-text template
            // for its abilities.
            selection.prefabs = Units.Heroes(floatText);
            // Tutorial screens and the background exist only in tutorial scenes.
            if (tutorial) TutorialScreens(manager);

            // Each prefab is instantiated once and the copy is renamed, which drops the "(Clone)"
            // suffix Unity adds, so the copy keeps the hero's name.
            foreach (GameObject hero in selection.prefabs) Object.Instantiate(hero).name = hero.name;
            // Enemies are made straight in the scene.
            foreach (UnitStats enemy in data.enemies) Units.Make(enemy, "Enemy");
        }

        /// <summary>The trigger the cursor touches to press a button with z.</summary>
        private static void Hitbox(GameObject button)
        {
            // The trigger is a child of the button and carries the "Hitbox" tag and a
            // ButtonManager.
            GameObject hitbox = Obj("Hitbox", button, tag: "Hitbox");
            hitbox.AddComponent<ButtonManager>();
            BoxCollider2D box = hitbox.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// There is one entry per tutorial screen, and '|' splits each entry into pages. The first
        /// entry has three pages, and the third entry has one.
        /// </summary>
        private static readonly string[] Lessons =
        {
            "Welcome, commander.|Move the cursor with the arrows or w/a/s/d.|Press z to choose, x to go back.",
            "Pick four units with z, swap them with z, undo with x.|Press Go when ready.",
            "Press c over a unit to read its status.",
            "Choose a unit and Move it to a lit tile.",
            "Attack an enemy in range.",
            "Wait ends a unit's turn.",
            "Skills cost MP.",
            "Pair Up lends a partner's era to a skill.",
            "Chain: allies strike the same enemy together.",
        };

        /// <summary>
        /// Builds a hidden screen for each lesson and three tutorial buttons, and wires them into a
        /// TutorialController on the manager.
        /// </summary>
        private static void TutorialScreens(GameObject manager)
        {
            Background();
            TutorialController tutorial = manager.AddComponent<TutorialController>();
            tutorial.manager = manager;
            // Both arrays are indexed by lesson, so tutorial[i] and pages[i] describe the same
            // screen.
            tutorial.tutorial = new GameObject[Lessons.Length];
            tutorial.pages = new int[Lessons.Length];
            for (int i = 0; i < Lessons.Length; i++)
            {
                // For example, the second lesson splits into 2 pages, so pages[1] = 2 and its
                // panel gets Page1 and Page2.
                string[] pages = Lessons[i].Split('|');
                tutorial.pages[i] = pages.Length;
                GameObject screen = tutorial.tutorial[i] = Obj("Screen" + i, active: false);
                GameObject panel = Obj("Panel", screen);
                // Every page starts hidden, and page names count from 1.
                for (int p = 0; p < pages.Length; p++) Text("Page" + (p + 1), panel, pages[p], active: false);
                Obj("PageLeft", panel);
                Obj("PageRight", panel);
                Text("Pages", panel, "");
            }
            // The buttons stand at x = Width, one column past the map's last tile (x 9). They are
            // placed at y 7, 6 and 5 and start hidden.
            tutorial.review = Button("Review", null, tutorial.Review, Width, 7, false);
            tutorial.next = Button("Next", null, tutorial.Next, Width, 6, false);
            tutorial.finish = Button("Finish", null, tutorial.Finish, Width, 5, false);
            Hitbox(tutorial.review);
            Hitbox(tutorial.next);
            Hitbox(tutorial.finish);
        }
    }
}
