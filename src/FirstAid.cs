/*
 * Implements a heal-and-buff ability: the selected unit restores HP to the first target, up to
 * that target's maximum, and grants it a +3 stat boost picked by timeline. The caster pays mana,
 * and two floating labels appear, the mana cost over the caster and the HP gained over the target,
 * before the heal clip plays.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New FirstAid", menuName = "Ability/Julia/FirstAid")]
public class FirstAid : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, String timeline = "")
    {
        // Only targets[0] is used; an empty array throws here.
        UnitController ally = targets[0].GetComponent<UnitController>();
        float hpBefore = ally.currentHP;
        //Heals allied unit for magic attack + 4
        ally.currentHP += selected.GetComponent<UnitController>().mAttack + 4;

        // Example: HP 20, currentHP 15 and caster mAttack 5 give 24, which is clamped to 20, so
        // the label later shows +5.
        if (ally.currentHP > ally.HP)
        {
            ally.currentHP = ally.HP;
        }

        // The heal is computed before this switch, so the +3 added here never feeds into the
        // amount just healed. Unmatched timelines add no boost.
        switch (timeline)
        {
            case "tribal":
                //Increases target's magic defense stat by 3 for 1 turn
                ally.mDefense += 3;
                ally.boostStat.Add("mDefense");
                ally.boostNum.Add(3f);
                ally.boostNum.Add(1f);
                ally.icons[3].SetActive(true);
                break;
            case "medieval":
                //Increases target's magic attack stat by 3 for 1 turn
                ally.mAttack += 3;
                ally.boostStat.Add("mAttack");
                ally.boostNum.Add(3f);
                ally.boostNum.Add(1f);
                ally.icons[1].SetActive(true);
                break;
            case "modern":
                //Increases target's defense stat by 3 for 1 turn
                ally.defense += 3;
                ally.boostStat.Add("defense");
                ally.boostNum.Add(3f);
                ally.boostNum.Add(1f);
                ally.icons[2].SetActive(true);
                break;
            case "future":
                //Increases target's attack stat by 3 for 1 turn
                ally.attack += 3;
                ally.boostStat.Add("attack");
                ally.boostNum.Add(3f);
                ally.boostNum.Add(1f);
                ally.icons[0].SetActive(true);
                break;
        }
        
        ally.updateStats("");
        ally.updateHPMP();

        selected.GetComponent<UnitController>().currentMP -= manaCost;

        // floatText is reused for both labels, so each label's color and text are set right before
        // its own Instantiate.
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);
        selected.GetComponent<UnitController>().updateHPMP();

        floatText.GetComponent<TextMesh>().color = Color.green;
        // Shows the amount actually restored, after the clamp.
        floatText.GetComponent<TextMesh>().text = "+" + (ally.currentHP - hpBefore).ToString();
        Instantiate(floatText, targets[0].transform.position, Quaternion.identity, targets[0].transform);
   
        // TransitionScreen is looked up by name on each call and must carry both an AudioSource
        // and a TransitionLoader.
        GameObject transition = GameObject.Find("TransitionScreen");
        AudioSource sound = transition.GetComponent<AudioSource>();
        sound.clip = transition.GetComponent<TransitionLoader>().heal;
        sound.Play();
    }
}
