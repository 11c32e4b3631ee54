using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New ActionSurge", menuName = "Ability/Nick/ActionSurge")]
public class ActionSurge : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, String timeline = "")
    {
        UnitController tempCurrentUnit = selected.GetComponent<UnitController>();
        // Changes the hasActed and hasMoved counters to grant extra actions and a move; the
        // caller's turn logic reads them.
        tempCurrentUnit.hasActed += 2;
        tempCurrentUnit.hasMoved++;

        // No MP check here; currentMP can go negative if the caller allows casting without enough
        // mana.
        tempCurrentUnit.currentMP -= manaCost;
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);

        switch (timeline)
        {
            case "tribal":
                tempCurrentUnit.mDefense += 3;
                // Self boost: each boostStat entry pairs with two boostNum entries, amount then
                // duration in turns.
                tempCurrentUnit.boostStat.Add("mDefense");
                tempCurrentUnit.boostNum.Add(3f);
                tempCurrentUnit.boostNum.Add(1f);
                tempCurrentUnit.icons[3].SetActive(true);
                break;
            case "medieval":
                tempCurrentUnit.mAttack += 3;
                tempCurrentUnit.boostStat.Add("mAttack");
                tempCurrentUnit.boostNum.Add(3f);
                tempCurrentUnit.boostNum.Add(1f);
                tempCurrentUnit.icons[1].SetActive(true);
                break;
            case "modern":
                tempCurrentUnit.defense += 3;
                tempCurrentUnit.boostStat.Add("defense");
                tempCurrentUnit.boostNum.Add(3f);
                tempCurrentUnit.boostNum.Add(1f);
                tempCurrentUnit.icons[2].SetActive(true);
                break;
            case "future":
                tempCurrentUnit.attack += 3;
                tempCurrentUnit.boostStat.Add("attack");
                tempCurrentUnit.boostNum.Add(3f);
                tempCurrentUnit.boostNum.Add(1f);
                tempCurrentUnit.icons[0].SetActive(true);
                break;
        }

        tempCurrentUnit.updateHPMP();
        // The colour argument is passed through to updateStats; FirstAid passes an empty string.
        tempCurrentUnit.updateStats("blue");

        GameObject transition = GameObject.Find("TransitionScreen");
        AudioSource sound = transition.GetComponent<AudioSource>();
        sound.clip = transition.GetComponent<TransitionLoader>().heal;
        sound.Play();
    }
}
