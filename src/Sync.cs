/*
 * Handles pairing and synced attacks for the selected unit. PairAction lists adjacent units that
 * can still act and sets act 8; SyncAction charges 2 MP, keeps enemies in range that have helpers
 * from alliesToSync, takes the helper list from the first such enemy and opens the chain menu with
 * act 6. Both append to ActionController lists and move the cursor to the first entry, so each
 * needs at least one match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sync
{
    private GameObject cursor;
    private PopUpSystem pop;
    private ActionController ac;
    private UnitController unit;
    private GameObject selected;
    public Sync(GameObject cursor, PopUpSystem pop, ActionController ac)
    {
        this.cursor = cursor;
        this.pop = pop;
        this.ac = ac;
    }
    public void PairAction()
    {
        GameObject selected = cursor.GetComponent<CursorController>().getSelected();
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Unit"))
        {
            // Units are compared by name, so any other unit sharing the selected unit's name is
            // skipped too.
            if (go.name != selected.name)
            {
                // Rounded distance of 1 or less counts as adjacent: 1.4 rounds to 1 and qualifies,
                // 1.6 rounds to 2 and does not, so diagonal neighbours at about 1.41 are included.
                if (Mathf.Round(Vector3.Distance(selected.transform.position, go.transform.position)) <= 1)
                {
                    // Only units with actions left, hasActed above 0, can be paired.
                    if (go.GetComponent<UnitController>().hasActed > 0)
                    {
                        Debug.Log(go.name);
                        ac.addAlly(go);
                    }
                }
            }
        }
        List<GameObject> allies = ac.getAllies();
        cursor.GetComponent<CursorController>().updateCursor(allies[0].transform.position);
        if (allies.Count > 1)
        {
            GameObject.Find("LeftArrow").transform.position = new Vector3(allies[0].transform.position.x - 0.5f, allies[0].transform.position.y, allies[0].transform.position.z);
            GameObject.Find("RightArrow").transform.position = new Vector3(allies[0].transform.position.x + 0.5f, allies[0].transform.position.y, allies[0].transform.position.z);
            // Blue arrows mark ally choices, where enemy choices use red.
            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = Color.blue;
            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = Color.blue;
        }
        pop.SyncDown();
        ac.updateAct(8);
    }
    public void SyncAction()
    {
        GameObject selected = cursor.GetComponent<CursorController>().getSelected();
        UnitController unit = selected.GetComponent<UnitController>();
        // The 2 MP are spent before any enemy is checked, so they are paid even when none
        // qualifies.
        unit.currentMP -= 2;
        unit.updateHPMP();

        List<GameObject> enemies = ac.checkTarget(unit.range, selected, "Enemy");
        bool added = false;
        foreach (GameObject go in enemies)
        {
            // allySync is fetched per enemy; only the first enemy with helpers supplies the ally
            // list, later ones only add the enemy.
            List<GameObject> allySync = ac.alliesToSync(selected, go);
            if (allySync.Count > 0)
            {
                ac.addEnemy(go);
                if (!added)
                {
                    foreach (GameObject a in allySync)
                    {
                        ac.addAlly(a);
                    }
                    added = true;
                }
            }
        }
        
        cursor.GetComponent<CursorController>().updateCursor(ac.getEnemy(0).transform.position);

        if (ac.getEnemies().Count > 1)
        {
            GameObject.Find("LeftArrow").transform.position = new Vector3(ac.getEnemy(0).transform.position.x - 0.5f, ac.getEnemy(0).transform.position.y, ac.getEnemy(0).transform.position.z);
            GameObject.Find("RightArrow").transform.position = new Vector3(ac.getEnemy(0).transform.position.x + 0.5f, ac.getEnemy(0).transform.position.y, ac.getEnemy(0).transform.position.z);
            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = Color.red;
            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = Color.red;
        }
        List<GameObject> allies = ac.getAllies();
        pop.SyncDown();
        // ChainUp receives the helper list gathered above together with the selected unit.
        pop.ChainUp(allies, selected);
        ac.updateAct(6);
    }
}
