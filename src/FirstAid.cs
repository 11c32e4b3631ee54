using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New FirstAid", menuName = "Ability/Julia/FirstAid")]
public class FirstAid : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, String timeline = "")
    {
        // Only targets[0] is used; the caller must pass at least one target with a UnitController,
        // or this throws.
        UnitController temp = targets[0].GetComponent<UnitController>();
        float hpBefore = temp.currentHP;
        //Heals allied unit for magic attack + 4
        temp.currentHP += selected.GetComponent<UnitController>().mAttack + 4;

        // Clamp so healing never raises current HP above the unit's maximum HP.
        if (temp.currentHP > temp.HP)
        {
            temp.currentHP = temp.HP;
        }

        switch (timeline)
        {
            case "tribal":
                //Increases target's magic defense stat by 3 for 1 turn
                temp.mDefense += 3;
                // boostStat gets one entry per boost while boostNum gets two, amount then
                // duration, so the lists must stay in this order and pairing.
                temp.boostStat.Add("mDefense");
                temp.boostNum.Add(3f);
                temp.boostNum.Add(1f);
                temp.icons[3].SetActive(true);
                break;
            case "medieval":
                //Increases target's magic attack stat by 3 for 1 turn
                temp.mAttack += 3;
                temp.boostStat.Add("mAttack");
                temp.boostNum.Add(3f);
                temp.boostNum.Add(1f);
                temp.icons[1].SetActive(true);
                break;
            case "modern":
                //Increases target's defense stat by 3 for 1 turn
                temp.defense += 3;
                temp.boostStat.Add("defense");
                temp.boostNum.Add(3f);
                temp.boostNum.Add(1f);
                temp.icons[2].SetActive(true);
                break;
            case "future":
                //Increases target's attack stat by 3 for 1 turn
                temp.attack += 3;
                temp.boostStat.Add("attack");
                temp.boostNum.Add(3f);
                temp.boostNum.Add(1f);
                temp.icons[0].SetActive(true);
                break;
        }
        
        // Refresh shown stats after the era boost so the UI matches the changed values.
        temp.updateStats("");
        temp.updateHPMP();

        selected.GetComponent<UnitController>().currentMP -= manaCost;

        // The mana number takes the colour of the user's MP bar image; this depends on that child
        // hierarchy path.
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);
        selected.GetComponent<UnitController>().updateHPMP();

        floatText.GetComponent<TextMesh>().color = Color.green;
        // Shows the amount actually restored, after the clamp.
        floatText.GetComponent<TextMesh>().text = "+" + (temp.currentHP - hpBefore).ToString();
        Instantiate(floatText, targets[0].transform.position, Quaternion.identity, targets[0].transform);
   
        // Requires an object named "TransitionScreen" with an AudioSource and TransitionLoader in
        // the scene.
        GameObject transition = GameObject.Find("TransitionScreen");
        AudioSource sound = transition.GetComponent<AudioSource>();
        sound.clip = transition.GetComponent<TransitionLoader>().heal;
        sound.Play();
    }
}
