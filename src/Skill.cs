/*
 * Opens the selected unit's skill list and later runs the chosen skill; OpenSkills caches the
 * object and unit UseSkill needs, so it must come first. UseSkill appends a line to a results
 * file, activates the skill, spends one action, updates tints and clears the cache.
 */
using UnityEngine;
using System.IO;

public class Skill
{
    private GameObject cursor;
    private PopUpSystem pop;
    private ActionController ac;
    private UnitController unit;
    private GameObject selected;
    public Skill(GameObject cursor, PopUpSystem pop, ActionController ac)
    {
        this.cursor = cursor;
        this.pop = pop;
        this.ac = ac;
    }
    public void OpenSkills()
    {
        selected = cursor.GetComponent<CursorController>().getSelected();
        unit = selected.GetComponent<UnitController>();
        pop.SyncDown();
        pop.SkillsUp(unit);
        pop.menuAct = true;
        ac.updateAct(5);
    }
    public void UseSkill(int num, GameObject[] targets, string timeline = "")
    {
        // The path is relative to the working directory and opened in append mode, so each use
        // adds lines; the Results folder must already exist or the writer throws.
        StreamWriter writer = new StreamWriter("Results/to_deliver.txt", true);
        writer.WriteLine(selected.name + " on Turn " + GameObject.Find("GameManager").GetComponent<GameController>().currentTurn + ": " + unit.actives[num].name);
        if (timeline != "")
        {
            writer.WriteLine("With Pair Up: " + timeline);
        }
        writer.Close();
        unit.actives[num].Activate(selected, targets, timeline);
        unit.hasActed--;
        // Out of moves, the unit is tinted grey and its interactables cleared; either way the
        // outline is reset to black.
        if (unit.hasMoved <= 0)
        {
            cursor.GetComponent<CursorController>().cleanInteractable();
            selected.GetComponent<SpriteRenderer>().color = Color.grey;
            selected.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
        }
        else
        {
            selected.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
        }

        // A pair-up use during tutorial screen 7 of a didactic game reveals the next tutorial
        // step.
        if (timeline != "")
        {
            GameObject gm = GameObject.Find("GameManager");
            if (gm.GetComponent<GameController>().didactic)
            {
                if (gm.GetComponent<TutorialController>().tutorialScreen == 7)
                {
                    gm.GetComponent<TutorialController>().RevealNext();
                }
            }
        }

        unit = null;
        selected = null;
    }
}
