/*
 * Drives the start-of-play flow through scripted input and checks the results. Each test starts a
 * Game at a named scene, feeds it commands (press, click, type, wait, show), then checks three
 * things: the printed "== " screen dumps, the text collected in Deliver or saved files, and the
 * live Unity scene. A script is either one newline-separated string or a C# iterator that yields
 * commands. Between yields the iterator inspects GameObjects and records them in a seen list, so
 * each check sees the scene at that exact point. The Cst helper and its Answers table are shared
 * by two tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 1-4 and 17: title screen, CST, tutorial, team selection, pause menu.</summary>
    public class StartTests
    {
        /// <summary>
        /// With no recorded data, clicking Levels only reports that it is greyed, and no level
        /// buttons appear.
        /// </summary>
        [Fact]
        public void TitleScreenGreysLevelsUntilALevelIsRecorded()
        {
            var game = new Game();
            string output = game.Play("TitleScreen", "click Levels\nshow\n");
            Assert.Contains("Levels is greyed", output);
            Assert.Contains("Button Levels (greyed)", output);
            Assert.DoesNotContain("Button Level1", output);
        }

        [Fact]
        public void TitleScreenOpensTheRecordedLevels()
        {
            // The constructor text is recorded data naming a Level 2 try, so the level list opens
            // up to Level2 and greys Level3.
            var game = new Game("CST score: 1\nLevel 2, Try 1:\n");
            string output = game.Play("TitleScreen", "click Levels\nshow\npress x\nshow\nclick Levels\nclick Level2\nwait 1\nshow\n");
            // Output before the first show lands in shows[0], so shows[1] is the first dump,
            // shows[2] the title menu after x closes the list, and shows[3] the loaded level.
            string[] shows = output.Split("== ");
            Assert.Contains("Button Level2\nButton Level3 (greyed)", shows[1]);
            Assert.Contains("Button StoryMode", shows[2]);
            Assert.StartsWith("Level 2", shows[3]);
            // The recorded line stays and a second Level 2, Try 1 line is added for this run.
            Assert.EndsWith("Level 2, Try 1:\nLevel 2, Try 1:\n", game.Deliver);
            Assert.Equal("Try\n", game.Read("tries.txt"));
        }

        [Fact]
        public void StoryModeLoadsTheCstAfterTheTransition()
        {
            // The dump taken before the one-second wait is still the title screen, so the CST only
            // loads after the transition.
            string output = new Game().Play("TitleScreen", "click StoryMode\nshow\nwait 1\nshow\n");
            Assert.Contains("== TitleScreen", output);
            Assert.StartsWith("== CST Test", Game.LastShow(output));
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            string output = new Game().Play("TitleScreen", "click Quit\nshow\n");
            // No dump appears after Quit, which shows that the later show never ran.
            Assert.DoesNotContain("==", output);
        }

        /// <summary>
        /// Keys are the equations the scored test shows in Message3, and values are the name of the
        /// button that answers each one correctly, one entry per round.
        /// </summary>
        private static readonly Dictionary<string, string> Answers = new Dictionary<string, string>
        {
            ["3 + 4 = 7"] = "True", ["9 - 5 = 3"] = "False", ["6 * 2 = 12"] = "True",
            ["12 / 3 = 5"] = "False", ["7 + 8 = 15"] = "True", ["10 - 4 = 7"] = "False",
        };

        /// <summary>
        /// Only the Find of the message is null-guarded, so a missing Message returns null, but a
        /// message missing its Panel/Text/Text chain would throw.
        /// </summary>
        private static string Shown(int message) => GameObject.Find("Message" + message)?.transform.Find("Panel").Find("Text").Find("Text").GetComponent<TMPro.TMP_Text>().text;

        /// <summary>
        /// The Input field exists only while a letter recall is being asked for.
        /// </summary>
        private static bool Typing() => GameObject.Find("Input") != null;

        /// <summary>Runs the practice, answering or not, then the scored test, answering every round right when asked.</summary>
        private static IEnumerable<string> Cst(List<string> seen, bool answerTest)
        {
            // Two z presses page through the intro, after which the first letter "H" is showing.
            yield return "press z";
            yield return "press z";
            seen.Add(Shown(1));
            // After 0.9 s the letter gives way to the first practice equation.
            yield return "wait 0.9";
            seen.Add(Shown(1));
            // True is the right answer here, so the next reading is "Correct!".
            yield return "click True";
            seen.Add(Shown(1));
            while (!Typing()) yield return "wait 0.1";
            // Typing the single shown letter answers the recall, which yields a second "Correct!"
            // once the field closes.
            yield return "type Input h";
            while (Typing()) yield return "wait 0.1";
            seen.Add(Shown(1));
            while (Shown(1) != "8 / 4 = 4") yield return "wait 0.1";
            while (Typing() == false && Shown(1) != "Incorrect...") yield return "wait 0.1";
            seen.Add(Shown(1));
            while (GameObject.Find("Message2") == null) yield return "wait 0.1";
            yield return "press z";
            // Records whether the practice ends with a Yes/No retry choice; clicking No moves on
            // to the scored test.
            seen.Add(GameObject.Find("Yes") != null ? "Yes and No" : "no choice");
            yield return "click No";
            yield return "press z";
            // Collects every letter shown so far, because each recall asks for the whole sequence:
            // if the letters were A, B and C, the third recall types "abc".
            string letters = "";
            for (int round = 0; round < 6; round++)
            {
                while (Shown(3)?.Length != 1) yield return "wait 0.1";
                letters += Shown(3);
                while (GameObject.Find("True") == null) yield return "wait 0.1";
                // Once the True button exists, Message3 holds the equation, so Answers gives the
                // right button; when answerTest is false nothing is clicked and the round times
                // out.
                if (answerTest) yield return "click " + Answers[Shown(3)];
                while (!Typing()) yield return "wait 0.1";
                if (answerTest) yield return "type Input " + letters.ToLower();
                while (Typing()) yield return "wait 0.1";
            }
            while (GameObject.Find("Message4") == null) yield return "wait 0.1";
            // Two z presses page through the closing message, and the wait covers the scene
            // transition.
            yield return "press z";
            yield return "press z";
            yield return "wait 1";
        }

        [Fact]
        public void CstPracticeThenScoresTwelveRightAnswersAsOne()
        {
            var game = new Game();
            var seen = new List<string>();
            // Six correct equations plus six correct recalls are expected to score as 1.
            game.Play("CST Test", Cst(seen, true), 7);
            Assert.Equal(new[] { "H", "10 + 2 = 12", "Correct!", "Correct!", "Incorrect...", "Yes and No" }, seen);
            Assert.Contains("CST score: 1\n", game.Deliver);
            // Either tutorial is accepted, provided the active scene matches the one Deliver
            // names.
            string tutorial = game.Deliver.Contains("Tutorial Did") ? "TutorialDid" : "TutorialGE";
            Assert.Equal(tutorial, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CstScoresNoAnswersAsZeroAndShowsAMessageAfterTheFourth()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // A sixth message, a copy of the fourth, comes before the tutorial.
                CSTScript cst = GameObject.Find("CST").GetComponent<CSTScript>();
                // The copy is renamed so GameObject.Find can locate it by name later.
                GameObject extra = Object.Instantiate(cst.messages[4]);
                extra.name = "Message5";
                cst.messages = cst.messages.Append(extra).ToArray();
                // Pages gets a matching entry so the new message has two pages and stays aligned
                // with messages.
                cst.pages = cst.pages.Append(2).ToArray();
                foreach (string step in Cst(seen, false)) yield return step;
                // Reads as "CST Test True" when, after Cst's final wait, the scene has not changed
                // and the added message is on its first page.
                seen.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " " + GameObject.Find("Message5")?.transform.Find("Panel").Find("Page1")?.gameObject.activeSelf);
                // The two z presses page through the added message, and the wait lets the tutorial
                // load.
                yield return "press z\npress z\nwait 1";
            }
            game.Play("CST Test", Script(), 3);
            Assert.Contains("CST score: 0\n", game.Deliver);
            // This proves that the appended message held back the transition until it was
            // dismissed.
            Assert.Equal("CST Test True", seen.Last());
            Assert.StartsWith("Tutorial", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CstYesRunsThePracticeAgain()
        {
            // The long wait lets the practice run out, and clicking Yes restarts it, so the last
            // dump shows the first letter again.
            string output = new Game().Play("CST Test", "press z\npress z\nwait 18\npress z\nclick Yes\nshow\n");
            Assert.Contains("Text Text: H", Game.LastShow(output));
        }

        [Fact]
        public void TutorialPagesScreensAndBringsTheTeamBack()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Before the first screen appears, the Turns text reads "--".
                yield return "show";
                seen.Add(Game.Text("Turns"));
                yield return "wait 2";
                seen.Add(Game.Text("Page1") + " " + Game.Text("Pages"));
                // Right, right, left ends on page 2 of 3, showing that paging works both ways.
                yield return "press right";
                yield return "press right";
                yield return "press left";
                seen.Add(Game.Text("Page2") + " " + Game.Text("Pages"));
                // Closing the screen with x brings up both the Review and Next buttons.
                yield return "press x";
                seen.Add((GameObject.Find("Review") != null) + " " + (GameObject.Find("Next") != null));
                // z on the buttons' hitboxes: Review at (10, 7), Next at (10, 6).
                yield return string.Join("\n", Enumerable.Repeat("press right", 8).Concat(Enumerable.Repeat("press up", 6))) + "\npress z";
                // Review reopens the screen at page 1 of 3.
                seen.Add(Game.Text("Pages"));
                yield return "press z\npress z\npress z";
                yield return "press down\npress z";
                yield return "press z\npress z";
                // After the screen is closed again, Next stays hidden until a team is placed.
                seen.Add(GameObject.Find("Next") == null ? "no Next before the team" : "Next");
                // StartTeam is used elsewhere as a prefix to more commands, so it ends in a line
                // break; TrimEnd strips it when it is yielded alone.
                yield return Game.StartTeam.TrimEnd();
                seen.Add(GameObject.Find("Next") != null ? "Next" : "no Next");
                // After r and z, selection is back at 0/4 while eight Unit-tagged objects remain
                // and Next is still shown.
                yield return "press r\npress z";
                seen.Add(Game.Text("TeamSelect") + " " + GameObject.FindGameObjectsWithTag("Unit").Length + " " + (GameObject.Find("Next") != null));
            }
            string output = game.Play("TutorialDid", Script());
            Assert.Equal(new[] { "--", "Welcome, commander. 1/3", "Move the cursor with the arrows or w/a/s/d. 2/3", "True True", "1/3",
                "no Next before the team", "Next", "Select your Team: 0/4 8 True" }, seen);
            Assert.DoesNotContain("Exception", output);
            Animator banner = GameObject.Find("PlayerEnemy").GetComponent<Animator>();
            // The banner received Reset and never Start Combat, so it did not go into combat.
            Assert.Contains("Reset", banner.triggers);
            Assert.DoesNotContain("Start Combat", banner.triggers);
        }

        [Fact]
        public void DidacticTutorialRevealsNextOnceEachStepIsDone()
        {
            var game = new Game();
            var seen = new List<string>();
            // Reports which tutorial button is present: Next first, then Finish, otherwise "none".
            string Next() => GameObject.Find("Next") != null ? "Next" : GameObject.Find("Finish") != null ? "Finish" : "none";
            IEnumerable<string> Script()
            {
                yield return "wait 2\npress x\nclick Next\npress x\n" + Game.StartTeam;
                seen.Add(Next());
                yield return "click Next\npress x";
                seen.Add(Next());
                // Pressing c twice completes this step and brings Next back.
                yield return "press c\npress c";
                seen.Add(Next());
                yield return "click Next\npress x\npress z\nclick Move\npress right\npress right\npress right\npress right\npress z";
                // The four-tile move leaves Brutus at (2, 1, 0) with Next hidden; the one-tile
                // move that follows reveals Next.
                seen.Add(Next() + " " + GameObject.Find("Brutus").transform.position);
                yield return "press left\npress left\npress left\npress left\npress z\nclick Move\npress right\npress z";
                seen.Add(Next());
                yield return "click Next\npress x\npress z\nclick Attack\npress z";
                seen.Add(Next());
                yield return "click Next\npress x\npress left\npress left\npress z\nclick Wait";
                seen.Add(Next());
                yield return "click Next\npress x\npress right\npress up\npress z\nclick Skills\nclick Skills\nclick Skill1\npress z";
                seen.Add(Next());
                // Waiting 8 s after ending the turn lets the enemy phase pass before the Pair Up
                // step.
                yield return "click Next\npress x\npress escape\nclick EndTurnButton\nwait 8\npress left\npress down\npress z\nclick Skills\nclick Pair Up\npress d\npress z\nclick Skill1\npress z";
                seen.Add(Next());
                yield return "click Next\npress x\npress escape\nclick EndTurnButton\nwait 8\npress up\npress z\nclick Move\npress right\npress right\npress z\npress down\npress z\nclick Skills\nclick Chain\nclick ChainUnit1\nclick ChainUnit2\nclick ExecuteButton";
                // The Chain step is the last one and shows Finish instead of Next.
                seen.Add(Next());
            }
            string output = game.Play("TutorialDid", Script());
            Assert.Equal(new[] { "Next", "none", "Next", "none (2, 1, 0)", "Next", "Next", "Next", "Next", "Next", "Finish" }, seen);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void GuidedTutorialShowsNextOnClosingEachScreenAndFinishLoadsLevel1()
        {
            var game = new Game();
            string script = "wait 2\npress x\nclick Next\npress x\nshow\n" + Game.StartTeam;
            // Seven more Next/close pairs walk through screens 2 to 8, so the second dump should
            // show Finish.
            for (int screen = 2; screen < 9; screen++) script += "click Next\npress x\n";
            string output = game.Play("TutorialGE", script + "show\nclick Finish\nwait 1\nshow\n");
            Assert.Contains("Button Next", output.Split("== ")[1]);
            Assert.Contains("Button Finish", output.Split("== ")[2]);
            Assert.StartsWith("== Level 1", Game.LastShow(output));
            // Finish appends a Level 1, Try 1 line as the last Deliver entry, and a plain number
            // line comes just before it.
            Assert.Matches(@"\nLevel 1, Try 1:\n$", game.Deliver);
            Assert.Matches(@"\n\d+(\.\d+)?\nLevel 1", game.Deliver);
        }

        [Fact]
        public void TutorialUnitsComeBackInsteadOfDying()
        {
            var seen = new List<float>();
            IEnumerable<string> Script()
            {
                yield return "wait 2\npress x\nclick Next\npress x\n" + Game.StartTeam.TrimEnd();
                // Zero HP with 1 MP is the state the tutorial is expected to undo instead of a
                // death.
                Game.Unit("Colt").currentHP = 0;
                Game.Unit("Colt").currentMP = 1;
                yield return "wait 0.5";
                seen.Add(Game.Unit("Colt").currentHP);
                yield return "wait 1";
                seen.Add(Game.Unit("Colt").currentHP);
                seen.Add(Game.Unit("Colt").currentMP);
            }
            string output = new Game().Play("TutorialDid", Script());
            // HP is still 0 after half a second, then restored to 16 with MP 6 a second later, and
            // no Defeat is printed.
            Assert.Equal(new float[] { 0, 16, 6 }, seen);
            Assert.DoesNotContain("Defeat", output);
        }

        [Fact]
        public void TeamSelectionPicksSwapsUndoesAndStarts()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                seen.Add(Game.Text("TeamSelect"));
                // Six rights and z pick Nick, who is placed at (1, 1, 0).
                yield return "press right\npress right\npress right\npress right\npress right\npress right\npress z";
                seen.Add(Game.Text("TeamSelect") + " Nick at " + GameObject.Find("Nick").transform.position);
                // Three more picks fill the team to 4/4, which is when GoButton appears.
                yield return "press up\npress z\npress up\npress z\npress up\npress z";
                seen.Add(Game.Text("TeamSelect") + " " + (GameObject.Find("GoButton") != null));
                // x undoes the last pick, so Colt returns to (11, 4, 0) and the count drops to
                // 3/4.
                yield return "press x";
                seen.Add(Game.Text("TeamSelect") + " Colt at " + GameObject.Find("Colt").transform.position);
                yield return "press c";
                // Stats' third line gives the HP of the unit under the cursor.
                seen.Add(Game.Text("Stats").Split('\n')[2]);
                yield return "press c\npress z";
                yield return "press left\npress left\npress left\npress left\npress left\npress left\npress left\npress left\npress left";
                // This sequence swaps two placed units, leaving Bridget at (2, 2, 0) and Colt at
                // (1, 2, 0).
                yield return "press down\npress down\npress z\npress left\npress z";
                seen.Add("Bridget at " + GameObject.Find("Bridget").transform.position + ", Colt at " + GameObject.Find("Colt").transform.position);
                yield return "click GoButton";
                // The first Go click removes the button, so the second click must not start the
                // level a second time.
                seen.Add("Go " + (GameObject.Find("GoButton") != null));
                yield return "click GoButton";
            }
            string output = game.Play("Level 1", Script());
            Assert.Equal(new[] { "Select your Team: 0/4", "Select your Team: 1/4 Nick at (1, 1, 0)", "Select your Team: 4/4 True",
                "Select your Team: 3/4 Colt at (11, 4, 0)", "HP: 16/16", "Bridget at (2, 2, 0), Colt at (1, 2, 0)", "Go False" }, seen);
            Assert.Contains("Units: Nick, Bridget, Brutus, Colt\n", game.Deliver);
            // Exactly one Units line in Deliver proves the team was recorded only once.
            Assert.Equal(2, game.Deliver.Split("Units:").Length);
            // Only the four chosen units remain tagged as Unit after Go.
            Assert.Equal(4, GameObject.FindGameObjectsWithTag("Unit").Length);
            Assert.Equal("Player Turn!", GameObject.Find("PlayerEnemy").GetComponentInChildren<TMPro.TMP_Text>().text);
            Assert.Equal(Color.white, GameObject.Find("Tile11").GetComponent<SpriteRenderer>().color);
        }

        [Fact]
        public void AnEnemyCannotBePicked()
        {
            // Picking the enemy at (4, 1) leaves the count at 0/4.
            string output = new Game().Play("Level 1", "press left\npress z\nshow\n");
            Assert.Contains("Select your Team: 0/4", output);
            Assert.Contains("Unit Raider [Enemy] (4, 1)", output);
        }

        [Fact]
        public void PauseMenuQuitEndsTheProgram()
        {
            string output = new Game().Play("Level 1", "press escape\nclick QuitButton\nshow\n");
            Assert.DoesNotContain("==", output);
        }

        [Fact]
        public void PauseMenuGoesBackFromATutorialWithNoTries()
        {
            var game = new Game();
            string output = game.Play("TutorialGE", "wait 2\npress x\npress escape\nclick BackButton\nwait 1\nshow\n");
            Assert.StartsWith("== TitleScreen", Game.LastShow(output));
            // Going back from a tutorial records zero tries.
            Assert.EndsWith("\nTries: 0\n", game.Deliver);
        }

        [Fact]
        public void PauseMenuWaitsUntilNoUnitIsSelected()
        {
            // With a unit selected for Move, escape is ignored and the game still reports player
            // time; after two x presses cancel, the menu works again, and the next turn offers
            // Move.
            string output = new Game().Play("Level 1", Game.StartTeam + "press z\nclick Move\npress escape\nshow\n" +
                "press x\npress x\npress escape\nclick EndTurnButton\nwait 8\npress z\nshow\n");
            string[] shows = output.Split("== ");
            Assert.DoesNotContain("ResumeButton", shows[1]);
            Assert.Contains("Player time!", shows[1]);
            Assert.Contains("Button Move\n", shows[2]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void PauseMenuResumesRetriesAndGoesBack()
        {
            var game = new Game();
            // The first dump is taken before the team is placed, so EndTurnButton is greyed; after
            // resuming and placing the team it is enabled.
            string output = game.Play("Level 1", "press escape\nshow\nclick ResumeButton\n" + Game.StartTeam +
                "press escape\nshow\nclick RestartButton\nwait 1\npress escape\nclick BackButton\nwait 1\nshow\n");
            string[] shows = output.Split("== ");
            Assert.Contains("Button EndTurnButton (greyed)", shows[1]);
            Assert.Contains("Button EndTurnButton\n", shows[2]);
            // Restart adds a Try 2 line, and leaving the level writes Tries: 2, each preceded by a
            // number line.
            Assert.Matches(@"Units: Nick, Bridget, Brutus, Colt\n\d+(\.\d+)?\nLevel 1, Try 2:\n\d+(\.\d+)?\nTries: 2\n$", game.Deliver);
            // After going back, tries.txt no longer exists, and the title screen shows Levels
            // enabled.
            Assert.Null(game.Read("tries.txt"));
            Assert.Contains("TitleScreen", shows[3]);
            Assert.Contains("Button Levels\n", shows[3]);
        }
    }
}
