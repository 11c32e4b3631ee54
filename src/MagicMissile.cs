/*
 * Implements a ranged magic attack. Damage is scaled by the height difference between user and
 * target, reduced by the target's magic defense and tile defense boost, and taken from the
 * target's HP. A projectile is launched, a timeline-chosen -3 debuff is applied to the target, and
 * the user pays mana, with floating labels over both units.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New MagicMissile", menuName = "Ability/Marcus/MagicMissile")]
public class MagicMissile : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, String timeline = "")
    {
        UnitController targetUnit = targets[0].GetComponent<UnitController>();
        UnitController userUnit = selected.GetComponent<UnitController>();
        TileMap map = GameObject.Find("Map").GetComponent<TileMap>();

        // Tile values are looked up by each unit's world x and y position.
        float targetDefenseBoost = map.getDefenseBoost(targets[0].transform.position.x, targets[0].transform.position.y);

        float userElevation = map.getElevation(selected.transform.position.x, selected.transform.position.y);
        float targetElevation = map.getElevation(targets[0].transform.position.x, targets[0].transform.position.y);

        String numText = "";
        // Example: damage 10, user elevation 2 and target elevation 0 give 10 × 1.5 × 1.2 = 18;
        // subtracting mDefense 4 and boost 1 leaves 13. Only the damage is floored at 0, so
        // currentHP itself may drop below 0 here.
        targetUnit.currentHP -= Mathf.Max(0, Mathf.Round(userUnit.damage * 1.5f * ((10 + userElevation - targetElevation) / 10) - targetUnit.mDefense - targetDefenseBoost));
        // The label repeats the same expression, so both must be edited together for the shown
        // number to match the HP lost.
        numText += Mathf.Max(0, Mathf.Round(userUnit.damage * 1.5f * ((10 + userElevation - targetElevation) / 10) - targetUnit.mDefense - targetDefenseBoost)).ToString() + "\n";

        shootAnimation(targets[0]);

        floatText.GetComponent<TextMesh>().color = targets[0].transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + numText;
        Instantiate(floatText, targets[0].transform.position, Quaternion.identity, targets[0].transform);

        // The debuff comes after the damage, so a tribal mDefense cut cannot raise this hit.
        // Debuff icons sit four slots above the matching buff icons: attack 4, mAttack 5, defense
        // 6, mDefense 7.
        switch (timeline)
        {
            case "tribal":
                //Decreases defense of target by 3 (in combat and lasts 1 turn)
                targetUnit.mDefense -= 3;
                targetUnit.boostStat.Add("mDefense");
                targetUnit.boostNum.Add(-3f);
                targetUnit.boostNum.Add(1f);
                targetUnit.icons[7].SetActive(true);
                break;
            case "medieval":
                //Decreases attack of target by 3 (in combat and lasts 1 turn)
                targetUnit.mAttack -= 3;
                targetUnit.boostStat.Add("mAttack");
                targetUnit.boostNum.Add(-3f);
                targetUnit.boostNum.Add(1f);
                targetUnit.icons[5].SetActive(true);
                break;
            case "modern":
                //Decreases defense of target by 3 (in combat and lasts 1 turn)
                targetUnit.defense -= 3;
                targetUnit.boostStat.Add("defense");
                targetUnit.boostNum.Add(-3f);
                targetUnit.boostNum.Add(1f);
                targetUnit.icons[6].SetActive(true);
                break;
            case "future":
                //Decreases attack of target by 3 (in combat and lasts 1 turn)
                targetUnit.attack -= 3;
                targetUnit.boostStat.Add("attack");
                targetUnit.boostNum.Add(-3f);
                targetUnit.boostNum.Add(1f);
                targetUnit.icons[4].SetActive(true);
                break;
        }

        userUnit.currentMP -= manaCost;

        floatText.GetComponent<TextMesh>().color = userUnit.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, userUnit.transform.position, Quaternion.identity, userUnit.transform);

        userUnit.updateHPMP();
        targetUnit.updateHPMP();
    }

    /// <summary>
    /// Uses the projectile held by the object named Marcus, not by the selected unit: it moves it
    /// to Marcus's position, shows it at 0.75 scale and stores the target's position in that
    /// UnitController's target field.
    /// </summary>
    public void shootAnimation(GameObject target)
    {
        GameObject projectile = GameObject.Find("Marcus").GetComponent<UnitController>().projectile;
        projectile.transform.position = GameObject.Find("Marcus").transform.position;
        projectile.SetActive(true);
        projectile.transform.localScale = new Vector3(0.75f, 0.75f, 1f); 

        GameObject.Find("Marcus").GetComponent<UnitController>().target = target.transform.position;
    }
}
