/*
 * Prepares target choice for an attack by the unit under the cursor: enemies within its range are
 * appended to the ActionController's list, the cursor jumps to the first, and red arrows appear
 * when there are several. The parameterless AttackAction also opens the attack screen with a
 * damage preview and sets act 2; the overload taking a bool does only the gathering, cursor and
 * arrow steps. The enemy list is only appended to here.
 */
using UnityEngine;
using TMPro;

public class Attack
{

    private GameObject cursor;
    private PopUpSystem pop;
    private ActionController ac;
    public Attack(GameObject cursor, PopUpSystem pop, ActionController ac)
    {
        this.cursor = cursor;
        this.pop = pop;
        this.ac = ac;
    }
    public void AttackAction()
    {
        GameObject selected = cursor.GetComponent<CursorController>().getSelected();
        UnitController unit = selected.GetComponent<UnitController>();

        float range = unit.range;
        // OverlapCircleAll uses range as a world-space radius around the selected unit, and only
        // colliders tagged Enemy are added.
        Collider2D[] hitTargets = Physics2D.OverlapCircleAll(new Vector2(selected.transform.position.x, selected.transform.position.y), range);
        foreach (Collider2D co in hitTargets)
        {
            GameObject target = co.gameObject;
            if (target.tag == "Enemy")
            {
                ac.addEnemy(target);
            }
        }
        // Requires at least one enemy in range, since the cursor moves straight to the first one.
        cursor.GetComponent<CursorController>().updateCursor(ac.getEnemy(0).transform.position);
        ac.attackScreen.SetActive(true);
        GameObject enemy = ac.getEnemy(0);
        if (ac.getEnemies().Count > 1)
        {
            // The arrows sit half a unit either side of the first enemy, tinted red, only when
            // more than one enemy was found.
            GameObject.Find("LeftArrow").transform.position = new Vector3(enemy.transform.position.x - 0.5f, enemy.transform.position.y, enemy.transform.position.z);
            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = Color.red;
            GameObject.Find("RightArrow").transform.position = new Vector3(enemy.transform.position.x + 0.5f, enemy.transform.position.y, enemy.transform.position.z);
            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = Color.red;
        }
        UnitController enemyUnit = enemy.GetComponent<UnitController>();
        TileMap map = GameObject.Find("Map").GetComponent<TileMap>();
        float bonusA = map.getDefenseBoost(selected.transform.position.x, selected.transform.position.y);
        float bonusB = map.getDefenseBoost(enemy.transform.position.x, enemy.transform.position.y);
        float elevA = map.getElevation(selected.transform.position.x, selected.transform.position.y);
        float elevB = map.getElevation(enemy.transform.position.x, enemy.transform.position.y);
        // def is the enemy's defense against the attacker's dmgTag; mDef holds the attacker's
        // defense or mDefense, chosen by the enemy's dmgTag, for the counter line.
        float def;
        float mDef;
        if (unit.dmgTag == "magical")
        {
            def = enemyUnit.mDefense;
        }
        else
        {
            def = enemyUnit.defense;
        }
        if (enemyUnit.dmgTag == "magical")
        {
            mDef = unit.mDefense;
        }
        else
        {
            mDef = unit.defense;
        }

        // Preview is round(damage × (10 + elevA − elevB) / 10 − def − bonusB), floored at 0:
        // damage 12 with elevA 1, elevB 0, def 4 and bonusB 1 gives 13.2 − 5 = 8.2, shown as 8.
        string str = "Ally Damage: " + Mathf.Max(0, Mathf.Round(unit.damage * ((10 + elevA - elevB) / 10) - def - bonusB)).ToString();
        int act = ac.getAct();
        // Distance is rounded before the range test, so 2.3 counts as 2.
        float dist = Mathf.Round(Vector3.Distance(selected.transform.position, enemy.transform.position));

        // The counter line shows only for a plain attack, which sets act 2 before this call, and
        // only when the rounded distance is within the enemy's range.
        if (act==2 && dist <= enemyUnit.range)
        {
            // The counter uses the enemy's damage with the elevation terms swapped and the
            // attacker's tile bonus.
            str += "\nEnemy Damage: " + Mathf.Max(0, Mathf.Round(enemyUnit.damage * ((10 + elevB - elevA) / 10) - mDef - bonusA)).ToString();
        }

        // A targeted skill calls this with act 5, so its preview has no counter line; AssistSkill
        // sets act back to 5 afterwards.
        ac.updateAct(2);
        GameObject.Find("AttackScreen").GetComponent<TextMeshProUGUI>().text = str;
    }
    public void AttackAction(bool hit)
    {
        GameObject selected = cursor.GetComponent<CursorController>().getSelected();
        float range = selected.GetComponent<UnitController>().range;
        Collider2D[] hitTargets = Physics2D.OverlapCircleAll(new Vector2(selected.transform.position.x, selected.transform.position.y), range);
        foreach (Collider2D co in hitTargets)
        {
            GameObject target = co.gameObject;
            if (target.tag == "Enemy")
            {
                ac.addEnemy(target);
            }
        }
        cursor.GetComponent<CursorController>().updateCursor(ac.getEnemy(0).transform.position);
        if (ac.getEnemies().Count > 1)
        {
            GameObject.Find("LeftArrow").transform.position = new Vector3(ac.getEnemy(0).transform.position.x - 0.5f, ac.getEnemy(0).transform.position.y, ac.getEnemy(0).transform.position.z);
            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = Color.red;
            GameObject.Find("RightArrow").transform.position = new Vector3(ac.getEnemy(0).transform.position.x + 0.5f, ac.getEnemy(0).transform.position.y, ac.getEnemy(0).transform.position.z);
            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = Color.red;
        }

    }
}
