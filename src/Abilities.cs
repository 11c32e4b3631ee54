/*
 * Defines skill assets that a unit casts on an array of target objects: the base Ability holds
 * cost, range and target tag, and each subclass overrides Activate to change unit stats directly.
 * Check decides whether a skill can be offered, and Activate is then called with the caster, the
 * targets and an optional timeline name that adds one extra stat change. Timed stat changes are
 * logged on the unit as a name in boostStat plus two numbers in boostNum, and an icon is lit by
 * index. Each Activate takes manaCost from the caster, spawns floating text from a template edited
 * just before cloning, and refreshes the UI through updateHPMP or updateStats.
 */
using UnityEngine;

/// <summary>
/// ScriptableObject base for skill data; the field values live on the asset, so every unit that
/// references the same asset shares them.
/// </summary>
public class Ability : ScriptableObject
{
    /// <summary>
    /// Hides the inherited Object.name with the new modifier, so code reading name through an
    /// Ability reference gets this field.
    /// </summary>
    public new string name;
    public string type;
    public string target;
    /// <summary>
    /// Tag of the objects the skill must find within range; an empty string makes Check test mana
    /// only.
    /// </summary>
    public string objTag;
    [TextArea(15, 20)]
    public string description;
    public float manaCost;
    public float range;
    public GameObject floatText;
    /// <summary>
    /// The base version does nothing; timeline is empty unless a pair-up supplies one, and
    /// subclasses switch on tribal, medieval, modern and future.
    /// </summary>
    public virtual void Activate(GameObject selected, GameObject[] targets, string timeline = "")
    {

    }
    /// <summary>
    /// Returns true when the unit can pay manaCost and, for a tagged skill, at least one objTag
    /// object lies within range of the cursor's selection. With an empty objTag and too little MP
    /// it falls through to the query below, which still returns false because the MP test fails, so
    /// for untagged skills the result is just currentMP &gt;= manaCost.
    /// </summary>
    public virtual bool Check(UnitController unit)
    {
        if (objTag == "")
        {
            if (unit.currentMP >= manaCost)
            {
                return true;
            }
        }
        // GameManager and Cursor are looked up by name on each call, so both must exist in the
        // scene.
        ActionController ac = GameObject.Find("GameManager").GetComponent<ActionController>();
        CursorController cursor = GameObject.Find("Cursor").GetComponent<CursorController>();
        // Range is measured from cursor.getSelected(), not from the unit argument, so the two
        // should be the same object.
        if (ac.checkTarget(range, cursor.getSelected(), objTag).Count == 0 || unit.currentMP < manaCost)
        {
            return false;
        }
        return true;
    }
}
/// <summary>
/// Damages every target at 80% of the caster's damage scaled by elevation, applies one timeline
/// debuff per target, then charges mana once for the whole cast.
/// </summary>
[CreateAssetMenu(fileName = "New Cleave", menuName = "Ability/Bridget/Cleave")]
public class Cleave : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, string timeline = "")
    {
        TileMap map = GameObject.Find("Map").GetComponent<TileMap>();
        // Uses the ActionController's floatText template rather than this asset's own floatText
        // field.
        GameObject floatingText = GameObject.Find("GameManager").GetComponent<ActionController>().floatText;
        UnitController unit = selected.GetComponent<UnitController>();
        // The caster's elevation is read once; each target's elevation and tile defense bonus are
        // read inside the loop.
        float elevA = map.getElevation(selected.transform.position.x, selected.transform.position.y);

        foreach (GameObject go in targets)
        {
            UnitController enemyUnit = go.GetComponent<UnitController>();
            float bonusB = map.getDefenseBoost(go.transform.position.x, go.transform.position.y);
            float elevB = map.getElevation(go.transform.position.x, go.transform.position.y);
            // Damage is round(damage × 0.8 × (10 + elevA − elevB) / 10 − defense − tile bonus),
            // clamped at 0: damage 10, elevA 2, elevB 0, defense 3 and bonus 1 give 8 × 1.2 − 4 =
            // 5.6, so 6 HP are removed. Each level of height advantage adds 10% before defenses
            // are subtracted.
            enemyUnit.currentHP -= Mathf.Max(0, Mathf.Round((unit.damage * 0.8f) * ((10 + elevA - elevB) / 10) - enemyUnit.defense - bonusB));
            // Recomputed from the same inputs before the debuff below changes defense, so the
            // shown number equals the HP removed.
            string str = Mathf.Max(0, Mathf.Round((unit.damage * 0.8f) * ((10 + elevA - elevB) / 10) - enemyUnit.defense - bonusB)).ToString() + "\n";
            // Activates the area object of the scene unit named Bridget, once per target.
            GameObject.Find("Bridget").GetComponent<UnitController>().area.SetActive(true);
            // The template is recoloured and retexted before each Instantiate so the clone,
            // parented to this target, carries this target's number; the template keeps the last
            // values set.
            floatingText.GetComponent<TextMesh>().color = go.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
            floatingText.GetComponent<TextMesh>().text = "-" + str;
            Instantiate(floatingText, go.transform.position, Quaternion.identity, go.transform);
            // Timeline debuff of 3 on one stat, logged as a boostStat name plus two boostNum
            // entries, the signed amount then 1, so boostNum grows twice as fast as boostStat. Any
            // other timeline, including empty, adds no debuff.
            switch (timeline)
            {
                case "tribal":
                    enemyUnit.mDefense -= 3;
                    enemyUnit.boostStat.Add("mDefense");
                    enemyUnit.boostNum.Add(-3);
                    enemyUnit.boostNum.Add(1);
                    enemyUnit.icons[7].SetActive(true);
                    break;
                case "medieval":
                    enemyUnit.mAttack -= 3;
                    enemyUnit.boostStat.Add("mAttack");
                    enemyUnit.boostNum.Add(-3);
                    enemyUnit.boostNum.Add(1);
                    enemyUnit.icons[5].SetActive(true);
                    break;
                case "modern":
                    enemyUnit.defense -= 3;
                    enemyUnit.boostStat.Add("defense");
                    enemyUnit.boostNum.Add(-3);
                    enemyUnit.boostNum.Add(1);
                    enemyUnit.icons[6].SetActive(true);
                    break;
            }
            // Stats are refreshed after the debuff and HP after the damage, for every target.
            enemyUnit.updateStats("");
            enemyUnit.updateHPMP();
        }
        // Mana is charged once after the loop, so an empty targets array still costs manaCost and
        // shows the cost on the caster.
        unit.currentMP -= manaCost;
        // The caster's cost text takes the colour of the Image at child path 0/1/0, where target
        // damage text uses 0/0/0.
        floatingText.GetComponent<TextMesh>().color = unit.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatingText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatingText, unit.transform.position, Quaternion.identity, unit.transform);
        unit.updateHPMP();
    }
}
/// <summary>
/// Spawns a copy of the beast prefab at the first target's position, counts it as an extra unit and
/// gives it a permanent timeline bonus.
/// </summary>
[CreateAssetMenuAttribute(fileName = "New SummonBeast", menuName = "Ability/Brutus/SummonBeast")]
public class SummonBeast : Ability
{
    public GameObject beast;
    public override void Activate(GameObject selected, GameObject[] targets, string timeline = "")
    {
        UnitController unit = selected.GetComponent<UnitController>();
        // Set on the prefab itself before cloning so the new object inherits sorting order 1; the
        // prefab keeps the change.
        beast.GetComponent<SpriteRenderer>().sortingOrder = 1;
        // Only targets[0] is used, and only for its position, so the array needs at least one
        // entry.
        GameObject be = Instantiate(beast, targets[0].transform.position, Quaternion.identity);
        // Every summon is named Beast, whatever the prefab is called.
        be.name = "Beast";
        unit.currentMP -= manaCost;
        unit.updateHPMP();
        // GameController.numUnits rises by one per summon.
        GameObject.Find("GameManager").GetComponent<GameController>().numUnits++;
        UnitController summon = be.GetComponent<UnitController>();
        // The +3 is written straight to the summon's stat with no boostStat or boostNum entry,
        // icon or updateStats call, unlike the buffs in Inspire and BoosterShot.
        switch (timeline)
        {
            case "tribal":
                summon.mDefense += 3;
                break;
            case "medieval":
                summon.mAttack += 3;
                break;
            case "modern":
                summon.defense += 3;
                break;
            case "future":
                summon.attack += 3;
                break;
        }

    }
}
/// <summary>
/// Hits the first target for 60% damage, fires the caster's projectile at it and lowers its attack
/// and mAttack by 3 each, plus a timeline debuff.
/// </summary>
[CreateAssetMenuAttribute(fileName = "New CoverFire", menuName = "Ability/Colt/CoverFire")]
public class CoverFire : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, string timeline = "")
    {
        UnitController target = targets[0].GetComponent<UnitController>();
        UnitController unit = selected.GetComponent<UnitController>();
        
        TileMap map = GameObject.Find("Map").GetComponent<TileMap>();
        float bonusB = map.getDefenseBoost(targets[0].transform.position.x, targets[0].transform.position.y);
        float elevA = map.getElevation(selected.transform.position.x, selected.transform.position.y);
        float elevB = map.getElevation(targets[0].transform.position.x, targets[0].transform.position.y);

        string str = "";
        // Same formula as Cleave with factor 0.6: damage 10 on level ground against defense 2 and
        // no tile bonus gives round(6 − 2) = 4.
        target.currentHP -= Mathf.Max(0, Mathf.Round((unit.damage * 0.6f) * ((10 + elevA - elevB) / 10) - target.defense - bonusB));
        str += Mathf.Max(0, Mathf.Round((unit.damage * 0.6f) * ((10 + elevA - elevB) / 10) - target.defense - bonusB)).ToString() + "\n";
        // Sets the projectile's destination in unit.target and its start at the caster before
        // activating it.
        unit.target = targets[0].transform.position;
        unit.projectile.transform.position = selected.transform.position;
        unit.projectile.SetActive(true);
        // Both debuffs apply on every cast, so with the medieval timeline mAttack falls by 6 in
        // total through two separate boostStat entries.
        target.attack -= 3;
        target.boostStat.Add("attack");
        target.boostNum.Add(-3);
        target.boostNum.Add(1);
        target.icons[4].SetActive(true);
        target.mAttack -= 3;
        target.boostStat.Add("mAttack");
        target.boostNum.Add(-3);
        target.boostNum.Add(1);
        target.icons[5].SetActive(true);
        switch (timeline)
        {
            case "tribal":
                target.mDefense -= 3;
                target.boostStat.Add("mDefense");
                target.boostNum.Add(-3);
                target.boostNum.Add(1);
                target.icons[7].SetActive(true);
                break;
            case "medieval":
                target.mAttack -= 3;
                target.boostStat.Add("mAttack");
                target.boostNum.Add(-3);
                target.boostNum.Add(1);
                target.icons[5].SetActive(true);
                break;
            case "modern":
                target.defense -= 3;
                target.boostStat.Add("defense");
                target.boostNum.Add(-3);
                target.boostNum.Add(1);
                target.icons[6].SetActive(true);
                break;
            // The future case lowers attack a second time, to −6 in total, and lights no icon
            // since icons[4] is already on.
            case "future":
                target.attack -= 3;
                target.boostStat.Add("attack");
                target.boostNum.Add(-3);
                target.boostNum.Add(1);               
                break;
        }
        // Damage text on the target is spawned before mana is charged; the template is then reused
        // for the cost text on the caster.
        floatText.GetComponent<TextMesh>().color = targets[0].transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + str;
        Instantiate(floatText, targets[0].transform.position, Quaternion.identity, targets[0].transform);
        unit.currentMP -= manaCost;
        floatText.GetComponent<TextMesh>().color = unit.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, unit.transform.position, Quaternion.identity, unit.transform);
        unit.updateHPMP();
        target.updateHPMP();
        // Stats are refreshed last, after every debuff has been applied.
        target.updateStats("");
    }
}
/// <summary>
/// Gives every target +3 defense and +3 mDefense plus a further +3 on one stat by timeline, charges
/// the caster once and plays the heal sound.
/// </summary>
[CreateAssetMenuAttribute(fileName = "New Inspire", menuName = "Ability/Robert/Inspire")]
public class Inspire : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, string timeline = "")
    {
        foreach (GameObject go in targets)
        {
            UnitController ally = go.GetComponent<UnitController>();
            // Buffs use the same log format as debuffs: the stat name, then +3 and 1 in boostNum.
            ally.defense += 3;
            ally.boostStat.Add("defense");
            ally.boostNum.Add(3);
            ally.boostNum.Add(1);
            ally.icons[2].SetActive(true);
            ally.mDefense += 3;
            ally.boostStat.Add("mDefense");
            ally.boostNum.Add(3);
            ally.boostNum.Add(1);
            ally.icons[3].SetActive(true);
            switch (timeline)
            {
                // Tribal and modern stack onto a stat already raised above, for +6 in total, and
                // light no extra icon because icons 3 and 2 are already on.
                case "tribal":
                    ally.mDefense += 3;
                    ally.boostStat.Add("mDefense");
                    ally.boostNum.Add(3);
                    ally.boostNum.Add(1);
                    break;
                case "medieval":
                    ally.mAttack += 3;
                    ally.boostStat.Add("mAttack");
                    ally.boostNum.Add(3);
                    ally.boostNum.Add(1);
                    ally.icons[1].SetActive(true);
                    break;
                case "modern":
                    ally.defense += 3;
                    ally.boostStat.Add("defense");
                    ally.boostNum.Add(3);
                    ally.boostNum.Add(1);
                    break;
                case "future":
                    ally.attack += 3;
                    ally.boostStat.Add("attack");
                    ally.boostNum.Add(3);
                    ally.boostNum.Add(1);
                    ally.icons[0].SetActive(true);
                    break;

            }
            // Buffs pass blue to updateStats, where the damaging skills pass an empty string.
            ally.updateStats("blue");
            
        }
        // Mana is charged once after all targets, even when the array is empty.
        selected.GetComponent<UnitController>().currentMP -= manaCost;
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);
        selected.GetComponent<UnitController>().updateHPMP();

        // The heal clip is taken from the TransitionLoader on TransitionScreen and played through
        // that object's AudioSource, replacing whatever clip it held.
        GameObject tS = GameObject.Find("TransitionScreen");
        AudioSource audio = tS.GetComponent<AudioSource>();
        audio.clip = tS.GetComponent<TransitionLoader>().heal;

        audio.Play();

    }
}
/// <summary>
/// Trades defense for offense on the first target: +2 movement, +5 attack and mAttack, −5 defense
/// and mDefense, then a timeline +3.
/// </summary>
[CreateAssetMenuAttribute(fileName = "New BoosterShot", menuName = "Ability/Doc/BoosterShot")]
public class BoosterShot : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, string timeline = "")
    {
        UnitController ally = targets[0].GetComponent<UnitController>();
        // Movement gets a log entry but no icon.
        ally.movement += 2;
        ally.boostStat.Add("movement");
        ally.boostNum.Add(2);
        ally.boostNum.Add(1);
        ally.attack += 5;
        ally.boostStat.Add("attack");
        ally.boostNum.Add(5);
        ally.boostNum.Add(1);
        ally.icons[0].SetActive(true);
        ally.mAttack += 5;
        ally.boostStat.Add("mAttack");
        ally.boostNum.Add(5);
        ally.boostNum.Add(1);
        ally.icons[1].SetActive(true);
        ally.defense -= 5;
        ally.boostStat.Add("defense");
        ally.boostNum.Add(-5);
        ally.boostNum.Add(1);
        ally.icons[6].SetActive(true);
        ally.mDefense -= 5;
        ally.boostStat.Add("mDefense");
        ally.boostNum.Add(-5);
        ally.boostNum.Add(1);
        ally.icons[7].SetActive(true);
        // Tribal and modern offset one defense loss to a net −2 and light its buff icon; medieval
        // and future lift an attack stat to +8 in total.
        switch (timeline)
        {
            case "tribal":
                ally.mDefense += 3;
                ally.boostStat.Add("mDefense");
                ally.boostNum.Add(3);
                ally.boostNum.Add(1);
                ally.icons[3].SetActive(true);
                break;
            case "medieval":
                ally.mAttack += 3;
                ally.boostStat.Add("mAttack");
                ally.boostNum.Add(3);
                ally.boostNum.Add(1);
                break;
            case "modern":
                ally.defense += 3;
                ally.boostStat.Add("defense");
                ally.boostNum.Add(3);
                ally.boostNum.Add(1);
                ally.icons[2].SetActive(true);
                break;
            case "future":
                ally.attack += 3;
                ally.boostStat.Add("attack");
                ally.boostNum.Add(3);
                ally.boostNum.Add(1);                
                break;

        }
        ally.updateStats("blue");
        selected.GetComponent<UnitController>().currentMP -= manaCost;
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color;
        floatText.GetComponent<TextMesh>().text = "-" + manaCost.ToString();
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);
        selected.GetComponent<UnitController>().updateHPMP();
        GameObject tS = GameObject.Find("TransitionScreen");
        AudioSource audio = tS.GetComponent<AudioSource>();
        audio.clip = tS.GetComponent<TransitionLoader>().heal;

        audio.Play();


    }
}
