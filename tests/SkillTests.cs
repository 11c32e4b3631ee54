/*
 * Plays Level 1 from Game.StartTeam or Game.StartOthers and checks each skill, the sync menu, Pair
 * Up and Chain by reading unit stats, status icons and floating numbers between steps. Skills are
 * reached by z, Skills and Skills again, as OpenSkills does. EraEffects instead calls Activate
 * directly for each timeline and compares the target's stats before and after each call. Completed
 * skills are also checked in the to_deliver.txt log, where Pair Up adds a line naming the era
 * lent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 12-14: skills, Pair Up and Chain in Level 1.</summary>
    public class SkillTests
    {
        /// <summary>
        /// Moves and actions print as counts, not True/False: Action Surge below leaves moves 2
        /// actions 2.
        /// </summary>
        private static string Stats(string unit)
        {
            UnitController u = Game.Unit(unit);
            return $"{unit} HP {u.currentHP} MP {u.currentMP} Atk {u.attack} Mag {u.mAttack} Def {u.defense} Res {u.mDefense} Mov {u.movement} moves {u.hasMoved} actions {u.hasActed}";
        }

        /// <summary>
        /// Each floating number prefixed by the name of the unit it floats over, such as Raider-6
        /// for a hit and Bridget-3, which matches the 3 MP Bridget spent.
        /// </summary>
        private static string Floats() => string.Join(",", Engine.SceneObjects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.transform.parent.name + t.text.Trim()));

        /// <summary>
        /// Indexes of the active status icons, run together: Booster Shot leaves 0167.
        /// </summary>
        private static string Icons(string unit) => string.Concat(Game.Unit(unit).icons.Select((icon, i) => icon.activeSelf ? i.ToString() : ""));

        /// <summary>Opens the unit's skill list from the action menu, as the player does.</summary>
        private const string OpenSkills = "press z\nclick Skills\nclick Skills\n";

        [Fact]
        public void SkillListGreysSkillsThatFailTheirCheck()
        {
            IEnumerable<string> Script()
            {
                // left puts the cursor on Nick; with 3 MP he can't pay Action Surge's 4, so Skill2
                // is greyed while Skill1 is not.
                yield return Game.StartTeam + "press left";
                Game.Unit("Nick").currentMP = 3;
                yield return OpenSkills + "show";
            }
            string output = new Game().Play("Level 1", Script());
            Assert.Contains("Button Skill1\nButton Skill2 (greyed)\n", Game.LastShow(output));
        }

        [Fact]
        public void ActionSurgeGivesTwoActionsAndAMoveAndUnwindDoesNothing()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Nick uses Skill2, Action Surge: MP 8 to 4, and his action is swapped for two
                // actions and two moves.
                yield return Game.StartTeam + "press left\n" + OpenSkills + "click Skill2\npress z";
                seen.Add(Stats("Nick") + " " + Floats());
                // Skill1, Unwind, changes no stat or MP but uses one of the two actions.
                yield return OpenSkills + "click Skill1\npress z";
                seen.Add(Stats("Nick"));
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "Nick HP 20 MP 4 Atk 6 Mag 1 Def 3 Res 2 Mov 4 moves 2 actions 2 Nick-4", "Nick HP 20 MP 4 Atk 6 Mag 1 Def 3 Res 2 Mov 4 moves 2 actions 1" }, seen);
            Assert.EndsWith("Nick on Turn 1: Action Surge\nNick on Turn 1: Unwind\n", game.Deliver);
        }

        [Fact]
        public void CleaveHitsTheEnemiesAroundForEightyPercent()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Bridget moves from (1, 2) right, right and down to (3, 1), beside the Raider at
                // (4, 1), then picks Skill1, Cleave; the Raider's outline turns red as a target.
                yield return Game.StartTeam + "press left\npress up\npress z\nclick Move\npress right\npress right\npress down\npress z\n" + OpenSkills + "click Skill1";
                seen.Add(Game.Outline("Raider"));
                yield return "press z";
                // The Raider drops from 14 to 8, Bridget pays 3 of her 6 MP and has spent move and
                // action, and her Area child stays active.
                seen.Add(Stats("Raider") + " " + Stats("Bridget") + " " + GameObject.Find("Bridget").transform.Find("Area").gameObject.activeSelf + " " + Floats());
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "red", "Raider HP 8 MP 0 Atk 6 Mag 0 Def 1 Res 0 Mov 3 moves 1 actions 1 Bridget HP 22 MP 3 Atk 7 Mag 0 Def 4 Res 2 Mov 3 moves 0 actions 0 True Raider-6,Bridget-3" }, seen);
            Assert.EndsWith("Bridget on Turn 1: Cleave\n", game.Deliver);
        }

        [Fact]
        public void SummonBeastPlacesABeastOnTheChosenFreeTile()
        {
            var game = new Game();
            // Summon Beast puts the cursor at (1, 0); d moves it to (2, 0) and z places the Beast
            // there.
            string output = game.Play("Level 1", Game.StartTeam + OpenSkills + "click Skill1\nshow\npress d\npress z\nshow\n");
            Assert.Contains("Cursor (1, 0)", output.Split("== ")[1]);
            Assert.Contains("Unit Beast [Unit] (2, 0) HP 12/12 MP 0/0 Atk 5 Mag 0 Def 1 Res 0 Mov 4 Rng 1 moves 1 actions 1", Game.LastShow(output));
            // Brutus pays the 4 MP his status screen lists, from 6 to 2.
            Assert.Contains("Unit Brutus [Unit] (2, 1) HP 24/24 MP 2/6", Game.LastShow(output));
            // The summoned Beast counts as a fifth unit.
            Assert.Equal(5, GameObject.Find("GameManager").GetComponent<GameController>().numUnits);
            Assert.EndsWith("Brutus on Turn 1: Summon Beast\n", game.Deliver);
        }

        [Fact]
        public void CoverFireHitsForSixtyPercentAndLowersAttackForATurn()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // up picks Colt at (2, 2); Cover Fire goes to the Raider at (4, 1).
                yield return Game.StartTeam + "press up\n" + OpenSkills + "click Skill1\npress z";
                // Raider: HP 14 to 11, attack 6 to 3 and magic 0 to -3, with icons 4 and 5 shown.
                seen.Add(Stats("Raider") + " " + Icons("Raider") + " " + Game.Unit("Colt").target + " " + Floats());
                // A second shot flies from Colt, not from where the first one landed.
                yield return "wait 1";
                // Fired by hand at (5, 3, 0) once the first shot has landed.
                Game.Unit("Colt").attackAnimation(new Vector3(5, 3, 0));
                seen.Add(Game.Unit("Colt").projectile.transform.position.ToString());
                yield return "press escape\nclick EndTurnButton\nwait 6";
                // Through the enemy turn and back to the player, the Raider's attack and magic are
                // restored and its icons gone.
                seen.Add(Stats("Raider") + " " + Icons("Raider"));
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "Raider HP 11 MP 0 Atk 3 Mag -3 Def 1 Res 0 Mov 3 moves 1 actions 1 45 (4, 1, 0) Raider-3,Colt-3", "(2, 2, 0)",
                "Raider HP 11 MP 0 Atk 6 Mag 0 Def 1 Res 0 Mov 3 moves 1 actions 1 " }, seen);
            Assert.Contains("Colt on Turn 1: Cover Fire\n", game.Deliver);
        }

        [Fact]
        public void MagicMissileHitsForOneAndAHalfAgainstResistanceWithNoPreview()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // StartOthers leaves the cursor on Julia at (2, 1); up picks Marcus at (2, 2), and
                // Magic Missile goes straight to the Raider at (4, 1) with no attack screen.
                yield return Game.StartOthers + "press up\n" + OpenSkills + "click Skill1";
                seen.Add((GameObject.Find("AttackScreen") == null) + " " + GameObject.Find("Cursor").transform.position);
                yield return "press z";
                // The Raider drops from 14 to 2, and Marcus spends his action but keeps his move.
                seen.Add(Stats("Raider") + " " + Stats("Marcus") + " " + Game.Unit("Marcus").target);
                yield return "wait 1";
                // Fired again by hand at the Mystic; the projectile still starts at Marcus's (2,
                // 2).
                Game.Unit("Marcus").actives.OfType<MagicMissile>().First().shootAnimation(GameObject.Find("Mystic"));
                seen.Add(Game.Unit("Marcus").projectile.transform.position.ToString());
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "True (4, 1, 0)", "Raider HP 2 MP 0 Atk 6 Mag 0 Def 1 Res 0 Mov 3 moves 1 actions 1 Marcus HP 15 MP 4 Atk 0 Mag 6 Def 2 Res 4 Mov 3 moves 1 actions 0 (4, 1, 0)", "(2, 2, 0)" }, seen);
            Assert.EndsWith("Marcus on Turn 1: Magic Missile\n", game.Deliver);
        }

        [Fact]
        public void InspireRaisesTheDefencesAroundUntilTheNextPlayerTurn()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // left picks Robert at (1, 1); Inspire raises defence and resistance by 3 for
                // Robert and for Marcus, who shows icons 2 and 3, and costs Robert 3 MP.
                yield return Game.StartOthers + "press left\n" + OpenSkills + "click Skill1\npress z";
                seen.Add(Stats("Robert") + " " + Stats("Marcus") + " " + Icons("Marcus") + " " + Floats());
                yield return "press escape\nclick EndTurnButton\nwait 6";
                // The new player turn takes the boost off Marcus: defence 5 to 2, resistance 7 to
                // 4, no icons.
                seen.Add(Stats("Marcus") + " " + Icons("Marcus"));
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] {
                "Robert HP 20 MP 3 Atk 5 Mag 1 Def 7 Res 6 Mov 3 moves 1 actions 0 Marcus HP 15 MP 8 Atk 0 Mag 6 Def 5 Res 7 Mov 3 moves 1 actions 1 23 Robert-3",
                "Marcus HP 15 MP 8 Atk 0 Mag 6 Def 2 Res 4 Mov 3 moves 1 actions 1 " }, seen);
        }

        [Fact]
        public void BoosterShotTradesDefenceForAttackAndMovement()
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // left and up pick Doc at (1, 2); Booster Shot puts the cursor on Robert at (1,
                // 1).
                yield return Game.StartOthers + "press left\npress up\n" + OpenSkills + "click Skill1";
                seen.Add(GameObject.Find("Cursor").transform.position.ToString());
                yield return "press z";
                // Robert: attack and magic +5, defence and resistance -5, movement +2, icons 0, 1,
                // 6 and 7; Doc spends his action.
                seen.Add(Stats("Robert") + " " + Icons("Robert") + " " + Stats("Doc"));
            }
            new Game().Play("Level 1", Script());
            Assert.Equal(new[] { "(1, 1, 0)", "Robert HP 20 MP 6 Atk 10 Mag 6 Def -1 Res -2 Mov 5 moves 1 actions 1 0167 Doc HP 16 MP 5 Atk 1 Mag 5 Def 2 Res 4 Mov 4 moves 1 actions 0" }, seen);
        }

        [Fact]
        public void FirstAidHealsMagicPlusFourNeverAboveMax()
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                yield return Game.StartOthers;
                // Robert and Doc are hurt by hand so that one heal fits in full and the other is
                // capped.
                Game.Unit("Robert").currentHP = 8;
                Game.Unit("Doc").currentHP = 15;
                // Julia's First Aid heals Robert by her magic 5 plus 4: 8 + 9 = 17, for 2 MP.
                yield return OpenSkills + "click Skill1\npress z";
                seen.Add(Stats("Robert") + " " + Stats("Julia") + " " + Floats());
                // Next player turn Julia heals Doc: 15 + 9 would pass his maximum, so he ends at
                // 16 and the float reads +1.
                yield return "press escape\nclick EndTurnButton\nwait 6\npress z\nclick Skills\nclick Skills\nclick Skill1\npress d\npress z";
                seen.Add(Stats("Doc") + " " + Floats());
            }
            new Game().Play("Level 1", Script());
            Assert.Equal(new[] { "Robert HP 17 MP 6 Atk 5 Mag 1 Def 4 Res 3 Mov 3 moves 1 actions 1 Julia HP 16 MP 6 Atk 1 Mag 5 Def 2 Res 4 Mov 4 moves 1 actions 0 Julia-2,Robert+9",
                "Doc HP 16 MP 8 Atk 1 Mag 5 Def 2 Res 4 Mov 4 moves 1 actions 1 Julia-2,Doc+1" }, seen);
        }

        [Fact]
        public void SkillsBackOutWithX()
        {
            // x leaves the skill list, and x after picking Skill1 cancels its targeting: nothing
            // is spent, and neither the list nor an attack screen stays.
            string output = new Game().Play("Level 1", Game.StartTeam + "press up\n" + OpenSkills + "press x\npress z\nclick Skills\nclick Skills\nclick Skill1\npress x\nshow\n");
            Assert.Contains("Unit Colt [Unit] (2, 2) HP 16/16 MP 6/6 Atk 5 Mag 0 Def 2 Res 2 Mov 4 Rng 2 moves 1 actions 1", output);
            Assert.Contains("Unit Raider [Enemy] (4, 1) HP 14/14", output);
            Assert.DoesNotContain("Button Skill1", Game.LastShow(output));
            Assert.DoesNotContain("AttackScreen", Game.LastShow(output));
        }

        /// <summary>Each ability's era effect, added to its own, as the partner's timeline gives it.</summary>
        [Theory]
        [InlineData("Julia", "First Aid", "Robert", "0,0,0,3,0", "0,3,0,0,0", "0,0,3,0,0", "3,0,0,0,0")]
        [InlineData("Nick", "Action Surge", "Nick", "0,0,0,3,0", "0,3,0,0,0", "0,0,3,0,0", "3,0,0,0,0")]
        [InlineData("Bridget", "Cleave", "Raider", "0,0,0,-3,0", "0,-3,0,0,0", "0,0,-3,0,0", "0,0,0,0,0")]
        [InlineData("Colt", "Cover Fire", "Raider", "-3,-3,0,-3,0", "-3,-6,0,0,0", "-3,-3,-3,0,0", "-6,-3,0,0,0")]
        [InlineData("Robert", "Inspire", "Robert", "0,0,3,6,0", "0,3,3,3,0", "0,0,6,3,0", "3,0,3,3,0")]
        [InlineData("Doc", "Booster Shot", "Robert", "5,5,-5,-2,2", "5,8,-5,-5,2", "5,5,-2,-5,2", "8,5,-5,-5,2")]
        [InlineData("Marcus", "Magic Missile", "Raider", "0,0,0,-3,0", "0,-3,0,0,0", "0,0,-3,0,0", "-3,0,0,0,0")]
        public void EraEffects(string caster, string skill, string target, string tribal, string medieval, string modern, string future)
        {
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                yield return Game.StartTeam;
                // Instantiates the other four characters' prefabs, named as the data expects,
                // beside the StartTeam units so every caster and target can be found.
                foreach (string name in new[] { "Robert", "Doc", "Julia", "Marcus" }) Object.Instantiate(GameObject.Find("GameManager").GetComponent<CharacterSelection>().prefabs.First(p => p.name == name)).name = name;
                yield return "wait 0.1";
                foreach (string timeline in new[] { "tribal", "medieval", "modern", "future" })
                {
                    UnitController t = Game.Unit(target);
                    float[] before = { t.attack, t.mAttack, t.defense, t.mDefense, t.movement };
                    UnitController c = Game.Unit(caster);
                    // Activate is called straight on the target for each timeline in turn; effects
                    // build up, so each line is the change made by that call alone.
                    c.actives.First(a => a.name == skill).Activate(c.gameObject, new[] { t.gameObject }, timeline);
                    // Columns are attack, magic, defence, resistance, movement. In every row but
                    // Cleave's future one, each era adds 3 to one stat on top of the skill's own
                    // effect: tribal resistance, medieval magic, modern defence, future attack,
                    // with the sign turned for skills on enemies. Inspire's own +3 defence and
                    // resistance plus modern's +3 defence gives 0,0,6,3,0.
                    seen.Add(string.Join(",", new[] { t.attack, t.mAttack, t.defense, t.mDefense, t.movement }.Select((v, i) => v - before[i])));
                }
            }
            new Game().Play("Level 1", Script());
            Assert.Equal(new[] { tribal, medieval, modern, future }, seen);
        }

        [Fact]
        public void PairUpLendsThePartnersEraAndSpendsItsAction()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // TrimEnd drops the last newline, so the step ends on click GoButton with no empty
                // command line after it.
                yield return Game.StartTeam.TrimEnd();
                // A Beast already on the map, away from the fight.
                Object.Instantiate(Game.Unit("Brutus").actives.OfType<SummonBeast>().First().beast, new Vector3(8, 7, 0), Quaternion.identity).name = "Beast";
                // Pair Up is chosen from Brutus's sync menu, which puts the cursor at (1, 1).
                yield return "press z\nclick Skills\nclick Pair Up";
                seen.Add(GameObject.Find("Cursor").transform.position.ToString());
                yield return "press d\npress z\nclick Skill1\npress z";
                // The placed Beast at (8, 7) keeps Mag 0, while the summoned one at (1, 0) has Mag
                // 3, medieval's +3 magic as in EraEffects; Bridget, the partner, has spent her
                // action.
                seen.Add(string.Join(" ", GameObject.FindGameObjectsWithTag("Unit").Where(g => g.name == "Beast").Select(g => g.transform.position + " Mag " + g.GetComponent<UnitController>().mAttack))
                    + " " + Stats("Bridget") + " " + Stats("Nick"));
            }
            game.Play("Level 1", Script());
            Assert.Equal(new[] { "(1, 1, 0)", "(8, 7, 0) Mag 0 (1, 0, 0) Mag 3 Bridget HP 22 MP 6 Atk 7 Mag 0 Def 4 Res 2 Mov 3 moves 1 actions 0 "
                + "Nick HP 20 MP 8 Atk 6 Mag 1 Def 3 Res 2 Mov 4 moves 1 actions 1" }, seen);
            Assert.EndsWith("Brutus on Turn 1: Summon Beast\nWith Pair Up: medieval\n", game.Deliver);
        }

        [Fact]
        public void PairUpAndChainAreGreyedWithoutPartners()
        {
            // Brutus moves right and down to (3, 0), away from the others, so Chain and Pair Up
            // are greyed.
            string output = new Game().Play("Level 1", Game.StartTeam + "press z\nclick Move\npress right\npress down\npress z\npress z\nclick Skills\nshow\n");
            Assert.Contains("Button Chain (greyed)\nButton Pair Up (greyed)\nButton Skills\n", Game.LastShow(output));
            // Brutus has one partner and no skill: nothing in the sync menu could be chosen.
            IEnumerable<string> Script()
            {
                yield return Game.StartTeam.TrimEnd();
                Game.Unit("Brutus").actives.Clear();
                yield return "press z\nclick Move\npress right\npress z\npress z\nshow";
            }
            Assert.Contains("Button Skills (greyed)\n", Game.LastShow(new Game().Play("Level 1", Script())));
        }

        [Fact]
        public void SyncMenuGivesBackTheColourOfWhatItGreyed()
        {
            var seen = new List<string>();
            // Colour name of the Chain button's text.
            string Chain() => Example.Player.Name(GameObject.Find("Chain").GetComponentInChildren<TMPro.TMP_Text>().color);
            IEnumerable<string> Script()
            {
                // Brutus moves to (3, 1), Bridget from (1, 2) to (3, 2), and the cursor goes back
                // down to Brutus, giving him partners for Chain.
                yield return Game.StartTeam + "press z\nclick Move\npress right\npress z\npress left\npress left\npress up\npress z\nclick Move\npress right\npress right\npress z\npress down";
                Game.Unit("Brutus").actives.Clear();
                yield return "press z\nclick Skills";
                seen.Add(Chain());
                yield return "press x\npress z\nclick Skills\nshow";
                // After x and reopening, Chain's colour is read again to compare with the first.
                seen.Add(Chain());
            }
            string output = new Game().Play("Level 1", Script());
            Assert.Contains("Button Chain\nButton Pair Up (greyed)\nButton Skills (greyed)\n", Game.LastShow(output));
            Assert.Equal(seen[0], seen[1]);
            Assert.NotEqual("grey", seen[0]);
        }

        [Fact]
        public void ChainStrikesWithTheEraFactorsAndOnlyTheLeadTakesTheCounter()
        {
            var game = new Game();
            var seen = new List<string>();
            IEnumerable<string> Script()
            {
                // Same setup as the sync-menu test; opening Chain already leaves Brutus at MP 4 of
                // 6, with Bridget and Colt offered as ChainUnit1 and ChainUnit2.
                yield return Game.StartTeam + "press z\nclick Move\npress right\npress z\npress left\npress left\npress up\npress z\nclick Move\npress right\npress right\npress z\npress down\npress z\nclick Skills\nclick Chain";
                // The Raider is raised to 30 HP so it survives every strike of the chain.
                Game.Unit("Raider").currentHP = 30;
                seen.Add(Stats("Brutus") + " " + GameObject.Find("ChainUnit1").GetComponentInChildren<TMPro.TMP_Text>().text + " " + GameObject.Find("ChainUnit2").GetComponentInChildren<TMPro.TMP_Text>().text);
                // Execute is clicked before all partners are chosen and reports greyed; ChainUnit2
                // clicked three times ends chosen, the show finds Execute enabled, and it runs.
                yield return "click ExecuteButton\nclick ChainUnit1\nclick ExecuteButton\nclick ChainUnit2\nclick ChainUnit2\nclick ChainUnit2\nshow\nclick ExecuteButton";
                seen.Add(Stats("Raider") + " " + Stats("Brutus") + " " + Stats("Bridget") + " " + Stats("Colt"));
            }
            string output = game.Play("Level 1", Script());
            Assert.Contains("ExecuteButton is greyed", output);
            Assert.Contains("Button ExecuteButton\n", Game.LastShow(output));
            // The Raider takes 17 (30 to 13); only Brutus, the lead, loses HP to the counter, 24
            // to 22, and his MP goes from 4 to 2; both partners spend their actions.
            Assert.Equal(new[] { "Brutus HP 24 MP 4 Atk 6 Mag 0 Def 4 Res 1 Mov 3 moves 0 actions 1 Bridget Colt",
                "Raider HP 13 MP 0 Atk 6 Mag 0 Def 1 Res 0 Mov 3 moves 1 actions 1 Brutus HP 22 MP 2 Atk 6 Mag 0 Def 4 Res 1 Mov 3 moves 0 actions 0 "
                + "Bridget HP 22 MP 6 Atk 7 Mag 0 Def 4 Res 2 Mov 3 moves 0 actions 0 Colt HP 16 MP 6 Atk 5 Mag 0 Def 2 Res 2 Mov 4 moves 1 actions 0" }, seen);
            // The log names the lead, then each partner, then the lead again.
            Assert.EndsWith("Brutus on Turn 1: Chain\nBridget on Turn 1: Chain\nColt on Turn 1: Chain\nBrutus on Turn 1: Chain\n", game.Deliver);
        }

        [Fact]
        public void ChainIsCancelledByX()
        {
            // Chain is opened with the same setup and cancelled with x; z afterwards brings back
            // the action menu.
            string output = new Game().Play("Level 1", Game.StartTeam + "press z\nclick Move\npress right\npress z\npress left\npress left\npress up\npress z\nclick Move\npress right\npress right\npress z\npress down\npress z\nclick Skills\nclick Chain\npress x\nshow\npress z\nshow\n");
            string[] shows = output.Split("== ");
            Assert.DoesNotContain("Button ChainLead", shows[1]);
            Assert.Contains("Unit Raider [Enemy] (4, 1) HP 14/14", shows[1]);
            // After the cancel Brutus's MP is still 4 of 6 and the Raider is whole.
            Assert.Contains("Unit Brutus [Unit] (3, 1) HP 24/24 MP 4/6", shows[1]);
            Assert.Contains("Button Wait", shows[2]);
        }
    }
}
