/*
 * Implements an ability the user casts on itself: it raises the unit's hasActed and hasMoved
 * counters, spends mana with a floating cost label, applies a +3 stat boost chosen by timeline,
 * refreshes the unit's displays and plays the heal clip.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New ActionSurge", menuName = "Ability/Nick/ActionSurge")]
public class ActionSurge : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, String timeline = "")
    {
        // The targets array is never read; every change lands on the selected unit.
        UnitController unit = selected.GetComponent<UnitController>();
        unit.hasActed += 2;
        unit.hasMoved++;

        unit.currentMP -= manaCost;
        // The floatText asset itself is edited, so its color and text must be set before
        // Instantiate copies it.
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);

        // Any other timeline, including the default empty string, gives no boost. Each boost adds
        // one name to boostStat and two numbers to boostNum, the amount and then 1.
        switch (timeline)
        {
            case "tribal":
                unit.mDefense += 3;
                unit.boostStat.Add("mDefense");
                unit.boostNum.Add(3f);
                unit.boostNum.Add(1f);
                unit.icons[3].SetActive(true);
                break;
            case "medieval":
                unit.mAttack += 3;
                unit.boostStat.Add("mAttack");
                unit.boostNum.Add(3f);
                unit.boostNum.Add(1f);
                unit.icons[1].SetActive(true);
                break;
            case "modern":
                unit.defense += 3;
                unit.boostStat.Add("defense");
                unit.boostNum.Add(3f);
                unit.boostNum.Add(1f);
                unit.icons[2].SetActive(true);
                break;
            case "future":
                unit.attack += 3;
                unit.boostStat.Add("attack");
                unit.boostNum.Add(3f);
                unit.boostNum.Add(1f);
                unit.icons[0].SetActive(true);
                break;
        }

        unit.updateHPMP();
        unit.updateStats("blue");

        GameObject transition = GameObject.Find("TransitionScreen");
        AudioSource sound = transition.GetComponent<AudioSource>();
        sound.clip = transition.GetComponent<TransitionLoader>().heal;
        sound.Play();
    }
}
