/*
 * Plays Level 1 through Game.Play, mostly from Game.StartTeam with the cursor on Brutus at (2, 1),
 * and checks the cursor, the status screen, the action menu, moving, attacking, items, the enemy
 * turn and the end screens. Script methods are iterators: the code after each yield runs only once
 * that step's commands have played, so the seen lists record the scene at those points and are
 * asserted afterwards. Other tests split the printed text of show commands on "== " or read
 * game.Deliver, the to_deliver.txt log where actions appear as name, turn and action. Stats are
 * sometimes set by hand between steps to reach a case quickly.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 5-11, 15 and 16 in Level 1 with Nick (1,1), Bridget (1,2), Brutus (2,1) and Colt (2,2) started.</summary>
    public class CombatTests
    {
        /// <summary>
        /// Elevation, defence and movement cost texts of the tile under the cursor; the first test
        /// expects 0 0 1 at (4, 1), 1 1 2 at (4, 3) and 0 0 0 at (-1, 3).
        /// </summary>
        private static string Tile() => Game.Text("ElevText") + " " + Game.Text("DefenseText") + " " + Game.Text("MoveCostText");

        /// <summary>
        /// Text of every TextMesh in the scene, comma joined: these are the floating numbers, and
        /// each text ends in a line break, as the attack test's -5 values show.
        /// </summary>
        private static string Floats() => string.Join(",", Engine.SceneObjects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.text));

        private static string At(string unit) => GameObject.Find(unit).transform.position.ToString();

        [Fact]
        public void CursorMovesATileAPressAndReadsTheTileAndUnitUnderIt()
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                yield return Game.StartTeam;
                // At the start the cursor stands on Brutus, whose outline reads lightblue.
                seen.Add(Game.Outline("Brutus"));
                // Right and d each step one tile, so the cursor goes from x 2 to 4 and lands on
                // the Raider at (4, 1), whose outline turns red.
                yield return "press right\npress d";
                seen.Add(GameObject.Find("Cursor").transform.position + " " + Game.Outline("Raider") + " " + Tile());
                // Up and w each step one tile, to (4, 3), a tile whose movement cost reads 2.
                yield return "press up\npress w";
                seen.Add(GameObject.Find("Cursor").transform.position + " " + Tile());
                // Seven steps left from x 4 would reach -3, but the cursor is expected at -1, so
                // it goes no further left; the tile texts there read 0 0 0.
                yield return string.Join("\n", Enumerable.Repeat("press a", 7));
                seen.Add(GameObject.Find("Cursor").transform.position + " " + Tile());
                // Three rights and two downs bring the cursor back to Brutus at (2, 1); after
                // Wait, stepping off and back on leaves his sprite grey and his outline black
                // rather than lightblue.
                yield return "press right\npress right\npress right\npress s\npress down\npress z\nclick Wait\npress up\npress down";
                seen.Add(Example.Player.Name(GameObject.Find("Brutus").GetComponent<SpriteRenderer>().color) + " " + Game.Outline("Brutus"));
            }
            new Game().Play("Level 1", Script());
            Assert.Equal(new[] { "lightblue", "(4, 1, 0) red 0 0 1", "(4, 3, 0) 1 1 2", "(-1, 3, 0) 0 0 0", "grey black" }, seen);
        }

        [Fact]
        public void StatusScreenListsTheUnitAndClosesOnCOrX()
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // c opens the status screen of the unit under the cursor, here Brutus.
                yield return Game.StartTeam + "press c";
                seen.Add(Game.Text("Stats"));
                seen.Add(Game.Text("Skills"));
                // The screen's picture must be Brutus's own sprite texture.
                seen.Add((GameObject.Find("Sprite").GetComponent<UnityEngine.UI.RawImage>().texture == GameObject.Find("Brutus").GetComponent<SpriteRenderer>().sprite.texture).ToString());
                yield return "press x";
                seen.Add((GameObject.Find("StatusScreen") == null).ToString());
                // A second c closes the screen as x does, so after both presses it is gone.
                yield return "press c\npress c";
                seen.Add((GameObject.Find("StatusScreen") == null).ToString());
            }
            new Game().Play("Level 1", Script());
            Assert.Equal("<u><b>Unit Stats:</b></u>\n\nHP: 24/24\nMP: 6/6\nMight: 6\nMagic: 0\nDefense: 4\nResistance: 1\nRange: 1\nMovement: 3", seen[0]);
            Assert.Equal("<u><b>Unit Details:</b></u>\n\nName: Brutus\nTimeline: tribal\nDamage Type: physical\n\n<u><b>Unit Skills:</b></u>\n"
                + "\nName: Summon Beast\nMana Cost: 4\nDescription: Calls a beast to a free tile nearby.\n", seen[1]);
            Assert.Equal(new[] { "True", "True", "True" }, seen.Skip(2));
        }

        [Fact]
        public void ActionMenuGreysWhatCannotBeDoneAndClosesOnX()
        {
            var seen = new List<float>();
            IEnumerable<string> Script()
            {
                // z on Brutus opens his action menu; the pointer's height is read after each step.
                yield return Game.StartTeam + "press z";
                seen.Add(GameObject.Find("Pointer").transform.position.y);
                yield return "press s";
                seen.Add(GameObject.Find("Pointer").transform.position.y);
                yield return "press s";
                seen.Add(GameObject.Find("Pointer").transform.position.y);
                yield return "press w";
                seen.Add(GameObject.Find("Pointer").transform.position.y);
            }
            // After the script: a click on the greyed Attack only prints a notice, x closes the
            // menu, z reopens it, and z on the Raider's tile at (4, 1) opens no menu.
            string output = new Game().Play("Level 1", Script().Append("show\nclick Attack\npress x\nshow\npress z\nshow\npress x\npress right\npress right\npress z\nshow\n"));
            // Each show begins with "== ", so shows[0] is what was printed before the first show
            // and shows[n] is the nth show.
            string[] shows = output.Split("== ");
            // From (2, 1) with range 1, Brutus has the Raider two tiles away, so Attack is greyed;
            // after a move to (3, 1) in a later test it can be clicked.
            Assert.Contains("Button Wait\nButton Skills\nButton Attack (greyed)\nButton Move\nButton Items\n", shows[1]);
            // The pointer goes 3, 1, 0 and back to 1: the first s moves it down two units of
            // height, w moves it up one.
            Assert.Equal(new float[] { 3, 1, 0, 1 }, seen);
            Assert.Contains("Attack is greyed", output);
            Assert.DoesNotContain("Button Wait", shows[2]);
            Assert.Contains("Button Wait", shows[3]);
            Assert.Contains("Cursor (4, 1)", shows[4]);
            Assert.DoesNotContain("Button Wait", shows[4]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void MoveLightsWhatTheMovementPaysForAndMovesOnALitTile()
        {
            var game = new Game();
            // up picks Colt at (2, 2) with movement 4; the first show lists the lit tiles on a
            // line starting with Lit.
            string output = game.Play("Level 1", Game.StartTeam + "press up\npress z\nclick Move\nshow\npress right\npress right\npress up\npress z\nshow\n");
            string[] shows = output.Split("== ");
            // Keeps only the text after the first line that begins with Lit.
            string lit = shows[1].Split("\nLit ")[1];
            // (6, 2) lies four tiles right of Colt and is lit, (7, 2) at five is not; (4, 3),
            // whose tile costs 2 in the first test, is lit while (4, 4) and (3, 3) are not.
            Assert.Contains("(4, 3)", lit);
            Assert.Contains("(6, 2)", lit);
            Assert.DoesNotContain("(4, 4)", lit);
            Assert.DoesNotContain("(3, 3)", lit);
            Assert.DoesNotContain("(7, 2)", lit);
            // Moving to the lit (4, 3) clears the lighting and spends the move (moves 0) but keeps
            // the action (actions 1).
            Assert.Contains("Unit Colt [Unit] (4, 3) HP 16/16 MP 6/6 Atk 5 Mag 0 Def 2 Res 2 Mov 4 Rng 2 moves 0 actions 1", shows[2]);
            Assert.DoesNotContain("Lit", shows[2]);
        }

        [Fact]
        public void MoveIsCancelledByXOrAnUnlitTile()
        {
            // The first attempt is cancelled with x; the second moves the cursor four tiles right
            // to (6, 1), past Brutus's movement 3, where z on an unlit tile cancels.
            string output = new Game().Play("Level 1", Game.StartTeam + "press z\nclick Move\npress x\nshow\npress z\nclick Move\n"
                + "press right\npress right\npress right\npress right\npress z\nshow\n");
            foreach (string shown in output.Split("== ").Skip(1))
            {
                Assert.DoesNotContain("Lit", shown);
                // In both shows Brutus stays at (2, 1) with his move unspent.
                Assert.Contains("Unit Brutus [Unit] (2, 1) HP 24/24 MP 6/6 Atk 6 Mag 0 Def 4 Res 1 Mov 3 Rng 1 moves 1", shown);
            }
        }

        [Fact]
        public void XPutsAMovedUnitBackUnlessItsTileWasTaken()
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Brutus moves one tile right, and x after the move puts him back at (2, 1) with
                // the move given back.
                yield return Game.StartTeam + "press z\nclick Move\npress right\npress z\npress x";
                seen.Add(At("Brutus") + " " + Game.Unit("Brutus").hasMoved);
                // Brutus moves to (3, 1) again, Nick then moves from (1, 1) into (2, 1), and x on
                // Brutus can no longer return him, so he stays at (3, 1).
                yield return "press left\npress z\nclick Move\npress right\npress z\npress left\npress left\npress z\nclick Move\npress right\npress z\npress right\npress x";
                seen.Add(At("Brutus") + " " + At("Nick"));
            }
            new Game().Play("Level 1", Script());
            Assert.Equal(new[] { "(2, 1, 0) 1", "(3, 1, 0) (2, 1, 0)" }, seen);
        }

        [Fact]
        public void AttackCyclesTargetsPreviewsAndStrikesWithTheCounter()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Colt moves from (2, 2) two tiles right to (4, 2), and Attack opens the attack
                // screen on the first target.
                yield return Game.StartTeam + "press up\npress z\nclick Move\npress right\npress right\npress z\npress z\nclick Attack";
                seen.Add(Game.Text("AttackScreen"));
                // d switches to the next target: the arrows now stand either side of x 5 and both
                // damages read 5.
                yield return "press d";
                seen.Add(Game.Text("AttackScreen") + " " + GameObject.Find("LeftArrow").transform.position + GameObject.Find("RightArrow").transform.position);
                // a back and right forward again land on the same target, so the preview is
                // unchanged.
                yield return "press a\npress right";
                seen.Add(Game.Text("AttackScreen"));
                yield return "press z";
                // z strikes: Colt's hit and the counter each show -5, so Colt falls from 16 to 11
                // and the Mystic ends at 7, matching the preview of 5 each way.
                seen.Add(Game.Unit("Mystic").currentHP + " " + Game.Unit("Colt").currentHP + " " + Floats());
                yield return "wait 3";
                // Three seconds later the numbers are gone, Colt is grey for having acted, and the
                // arrows are parked at x -1000.
                seen.Add(Floats() + " " + Example.Player.Name(GameObject.Find("Colt").GetComponent<SpriteRenderer>().color) + " " + GameObject.Find("LeftArrow").transform.position);
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "Ally Damage: 6\nEnemy Damage: 4", "Ally Damage: 5\nEnemy Damage: 5 (4.5, 3, 0)(5.5, 3, 0)", "Ally Damage: 5\nEnemy Damage: 5",
                "7 11 -5\n,-5\n", " grey (-1000, 0, 0)" }, seen);
            Assert.EndsWith("Colt on Turn 1: Attack\n", game.Deliver);
        }

        [Fact]
        public void AttackIsCancelledByX()
        {
            // Brutus moves to (3, 1) next to the Raider, opens the attack screen and backs out
            // with x.
            string output = new Game().Play("Level 1", Game.StartTeam + "press z\nclick Move\npress right\npress z\npress z\nclick Attack\npress x\nshow\n");
            Assert.DoesNotContain("AttackScreen", output.Split("== ")[1]);
            Assert.Contains("Unit Raider [Enemy] (4, 1) HP 14/14", output);
            // The move stays spent (moves 0) but the action is kept (actions 1), and the Raider is
            // untouched.
            Assert.Contains("Unit Brutus [Unit] (3, 1) HP 24/24 MP 6/6 Atk 6 Mag 0 Def 4 Res 1 Mov 3 Rng 1 moves 0 actions 1", output);
        }

        [Fact]
        public void WaitSpendsTheTurnOfTheUnit()
        {
            var game = new Game();
            string output = game.Play("Level 1", Game.StartTeam + "press z\nclick Wait\nshow\n");
            // Waiting spends both move and action and turns the unit grey with a black outline.
            Assert.Contains("Unit Brutus [Unit] (2, 1) HP 24/24 MP 6/6 Atk 6 Mag 0 Def 4 Res 1 Mov 3 Rng 1 moves 0 actions 0 colour grey outline black", output);
            Assert.EndsWith("Brutus on Turn 1: Wait\n", game.Deliver);
        }

        [Fact]
        public void HealthPackHealsFiveUpToMaxAndSpendsTheAction()
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // left puts the cursor on Nick at (1, 1); his HP is set to 17 of 20 before the
                // menu opens.
                yield return Game.StartTeam + "press left";
                Game.Unit("Nick").currentHP = 17;
                yield return "press z\nclick Items";
                seen.Add(GameObject.Find("InvSlot1").GetComponentInChildren<TMP_Text>().text + " " + (GameObject.Find("InvSlot2") == null));
                // x backs out of the chosen slot only: the Use button closes but the inventory
                // stays open.
                yield return "click InvSlot1\npress x";
                seen.Add((GameObject.Find("UseButton") == null) + " " + (GameObject.Find("InventoryMenu") != null));
                // 17 + 5 = 22 is capped at Nick's maximum of 20; the pack is used up and the
                // action spent.
                yield return "click InvSlot1\nclick UseButton";
                UnitController nick = Game.Unit("Nick");
                seen.Add(nick.currentHP + " " + nick.itemSlots.Count + " " + nick.hasActed + " " + (GameObject.Find("InventoryMenu") == null));
                // With the pack gone, two x presses close the reopened inventory and leave no slot
                // behind.
                yield return "press z\nclick Items\npress x\npress x";
                seen.Add((GameObject.Find("InventoryMenu") == null) + " " + (GameObject.Find("InvSlot1") == null));
            }
            new Game().Play("Level 1", Script());
            Assert.Equal(new[] { "Health Pack True", "True True", "20 0 0 True", "True True" }, seen);
        }

        [Fact]
        public void EndTurnLetsEnemiesStrikeTheWeakestThenGivesTheTurnBack()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Colt moves from (2, 2) to (4, 2), nearer the enemies.
                yield return Game.StartTeam + "press up\npress z\nclick Move\npress right\npress right\npress z";
                UnitController nick = Game.Unit("Nick");
                // Nick is given, by hand, 3 MP and a defence boost of 3 with its status icon 2, so
                // the next player turn can be seen undoing them.
                nick.currentMP = 3;
                nick.defense += 3;
                nick.boostStat.Add("defense");
                nick.boostNum.Add(3);
                nick.boostNum.Add(1);
                nick.icons[2].SetActive(true);
                yield return "press escape\nclick EndTurnButton";
                seen.Add(GameObject.Find("PlayerEnemy").GetComponentInChildren<TMP_Text>().text);
                yield return "wait 8";
                // After the enemy turn the banner reads Player Turn! and the turn counter has
                // dropped from 08 to 07.
                seen.Add(GameObject.Find("PlayerEnemy").GetComponentInChildren<TMP_Text>().text + " " + Game.Text("Turns"));
                // Both enemies' hits fell on Colt, 16 down to 7, while Brutus is untouched; the
                // Raider ends at 8 of 14 and the Mystic at 7.
                seen.Add(Game.Unit("Colt").currentHP + " " + Game.Unit("Brutus").currentHP + " " + Game.Unit("Raider").currentHP + " " + Game.Unit("Mystic").currentHP);
                // The new player turn adds 2 MP (3 to 5), takes the boost off defence (6 back to
                // 3), hides icon 2, and gives back move and action.
                seen.Add(nick.currentMP + " " + nick.defense + " " + nick.icons[2].activeSelf + " " + nick.hasMoved + nick.hasActed);
                yield return "press z\nclick Wait";
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "Enemy Turn!", "Player Turn! 07", "7 24 8 7", "5 3 False 11" }, seen);
            Assert.Contains("Colt on Turn 1: End Turn\n", game.Deliver);
            Assert.EndsWith("Colt on Turn 2: Wait\n", game.Deliver);
        }

        [Fact]
        public void EnemiesDieAndVictoryLeadsToTheNextLevel()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // With 5 HP left, the Raider dies to Brutus's strike.
                Game.Unit("Raider").currentHP = 5;
                yield return Game.StartTeam + "press z\nclick Move\npress right\npress z\npress z\nclick Attack\npress z\nwait 0.5";
                // Half a second after the hit the Raider is fading, its alpha below 1.
                seen.Add(GameObject.Find("Raider").GetComponent<SpriteRenderer>().color.a < 1 ? "fading" : "still");
                yield return "wait 1";
                // A second later it is gone, but the Mystic still lives, so there is no end screen
                // yet.
                seen.Add((GameObject.Find("Raider") == null) + " " + (GameObject.Find("EndScreen") == null));
                // With the Mystic at 0 HP no enemy is left, and Victory shows within two seconds.
                Game.Unit("Mystic").currentHP = 0;
                yield return "wait 2";
                seen.Add(Game.Text("EndText") + " " + (GameObject.Find("NextButton") != null) + " " + (GameObject.Find("RetryButton") == null));
                // Next loads Level 2; the log gains the try count, Level 1, Complete! and a try
                // line for Level 2.
                yield return "click NextButton\nwait 1";
                seen.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "fading", "True True", "Victory! True True", "Level 2" }, seen);
            Assert.Matches(@"Brutus on Turn 1: Attack\n\d+(\.\d+)?\nTries: 1\nLevel 1, Complete!\nLevel 2, Try 1:\n$", game.Deliver);
        }

        [Fact]
        public void VictoryInTheLastLevelGoesBackToTheTitle()
        {
            IEnumerable<string> Script()
            {
                yield return Game.StartTeam;
                // Every enemy of Level 3 is put at 0 HP, so the victory's Next leads to the title
                // screen.
                foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) enemy.GetComponent<UnitController>().currentHP = 0;
                yield return "wait 2\nclick NextButton\nwait 1\nshow";
            }
            string output = new Game().Play("Level 3", Script());
            Assert.StartsWith("== TitleScreen", Game.LastShow(output));
        }

        [Fact]
        public void TurnsRunningOutIsADefeatAndRetryPlaysTheLevelAgain()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                yield return Game.StartTeam;
                // Eight end turns, each with six seconds for the enemies, run the counter from 08
                // down to 00.
                for (int turn = 0; turn < 8; turn++) yield return "press escape\nclick EndTurnButton\nwait 6";
                seen.Add(Game.Text("Turns") + " " + Example.Player.Name(GameObject.Find("TurnsText").GetComponent<TMP_Text>().color) + " " + Game.Text("EndText"));
                seen.Add((GameObject.Find("RetryButton") != null) + " " + (GameObject.Find("NextButton") == null));
                yield return "click RetryButton\nwait 1";
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "00 red Defeat...", "True True" }, seen);
            // Retry reloads Level 1 and the log opens its second try.
            Assert.Matches(@"on Turn 8: End Turn\n\d+(\.\d+)?\nLevel 1, Try 2:\n$", game.Deliver);
        }

        [Fact]
        public void LosingEveryUnitIsADefeat()
        {
            IEnumerable<string> Script()
            {
                yield return Game.StartTeam;
                // Every player unit at 0 HP ends the level in defeat.
                foreach (GameObject unit in GameObject.FindGameObjectsWithTag("Unit")) unit.GetComponent<UnitController>().currentHP = 0;
                yield return "wait 2\nshow";
            }
            string output = new Game().Play("Level 1", Script());
            Assert.Contains("Text EndText: Defeat...", Game.LastShow(output));
        }
    }
}
