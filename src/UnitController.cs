/*
 * Controls one unit on the map. At start it sets damage, defenses and the HP and MP bars from its
 * stats and equipment. Each frame it plays the lunge, projectile and area animations, handles
 * death, and notes when the unit has used up its move and action. attackAnimation, updateStats and
 * updateHPMP are called from outside to start an attack or to refresh derived values after stats
 * change. Death and exhaustion both report to the scene's GameController by lowering numUnits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitController : MonoBehaviour
{
    /// <summary>
    /// Cleared once, when hasMoved and hasActed both reach 0 or below, and GameController.numUnits
    /// drops by one at that moment.
    /// </summary>
    [HideInInspector]
    public bool active;

    [HideInInspector]
    public int hasMoved;

    [HideInInspector]
    public int hasActed;

    [HideInInspector]
    public Vector3 previousPosition;

    /// <summary>
    /// Lunge state: 2 while moving toward target, 1 while returning to original, 0 when idle.
    /// </summary>
    [HideInInspector]
    public int attacking;

    /// <summary>
    /// Set when the death fade starts so Update does not start it again on later frames.
    /// </summary>
    private bool dying;
    private bool spinning;

    /// <summary>
    /// Shared by the lunge and the projectile as the point being moved toward.
    /// </summary>
    [HideInInspector]
    public Vector3 target;
    /// <summary>
    /// Where a lunge returns to; refreshed by each attackAnimation call.
    /// </summary>
    private Vector3 original;

    public string timeline;

    //Unit Types: Enemy, Player, Ally, Npc
    public string type;

    //Damage Tags: Magical or Physical
    public string dmgTag;

    //Stats
    //Basic
    public float movement;
    public float range;
    /// <summary>
    /// Derived value rather than an editor setting, recomputed by Start and updateStats.
    /// </summary>
    [HideInInspector]
    public float damage;

    //Eqiupment
    public Weapon weapon;
    public Armor armor;

    //Actions
    public List<Item> itemSlots;
    public List<GameObject> icons;
    public List<Ability> actives;
    public List<Ability> passives;

    //Skills
    public float attack;
    public float mAttack;
    public float defense;
    public float mDefense;

    /// <summary>
    /// Start replaces these with empty lists.
    /// </summary>
    public List<float> boostNum;
    public List<string> boostStat;

    //Health and Resource
    public float HP;
    public float currentHP;
    public float MP;
    public float currentMP;

    public GameObject projectile;
    public GameObject area;

    private void Start()
    {

        original = transform.position;
        target = original;

        active = true;
        hasMoved = 1;
        hasActed = 1;

        boostNum = new List<float>();
        boostStat = new List<string>();

        // Units tagged magical deal mAttack plus weapon power, and any other tag uses attack;
        // attack 4 with power 3 gives 7.
        if (dmgTag == "magical")
        {
            damage = mAttack + weapon.power;
        }
        else
        {
            damage = attack + weapon.power;
        }

        // A currentHP of 0 is treated as unset and filled to HP, while MP is always refilled.
        if (currentHP == 0) {
            currentHP = HP;
        }

        currentMP = MP;

        // Armor adds to the unit's base values, so defense 2 with armor defense 3 becomes 5.
        defense += armor.defense;
        mDefense += armor.mDefense;

        // The HP and MP sliders are the first and second children of the unit's first child.
        Slider hp = gameObject.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>();
        hp.maxValue = HP;
        hp.value = currentHP;

        Slider mp = gameObject.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Slider>();
        mp.maxValue = MP;
        mp.value = currentMP;
  
    }

    // Update is called once per frame
    void Update()
    {
        //Attack Animation
        if (attacking == 2)
        {
            // Moves at 3 units per second, and reaching target switches to the return leg.
            transform.position = Vector3.MoveTowards(transform.position, target, 3 * Time.deltaTime);
            if (transform.position == target)
            {
                target = original;
                attacking = 1;
            }
        }
        else if (attacking == 1) {

            transform.position = Vector3.MoveTowards(transform.position, target, 3 * Time.deltaTime);
            if (transform.position == target)
            {
                attacking = 0;
            }

        }

        if (projectile != null && projectile.activeSelf)
        {
            // Points the projectile along its travel direction, offset by 180 degrees; the slerp
            // factor of 100 times deltaTime turns it almost at once.
            Vector3 direction = target - projectile.transform.position;
            Quaternion rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 180, Vector3.forward);
            projectile.transform.rotation = Quaternion.Slerp(projectile.transform.rotation, rotation, Time.deltaTime * 100f);
            // Flies at 8 units per second; on arrival its scale is reset and it is hidden until
            // the next ranged attack.
            projectile.transform.position = Vector3.MoveTowards(projectile.transform.position, target, 8 * Time.deltaTime);
            if (projectile.transform.position == target)
            {
                projectile.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                projectile.SetActive(false);
            }
        }

        if (area != null && area.activeSelf && !spinning) {
            // One rotation runs at a time; it hides the area when it ends.
            StartCoroutine(rotateArea());
        }

        //Dying Animation
        if (currentHP <= 0 && !dying)
        {
            Debug.Log("HP upon death: " + currentHP);

            // On non-tutorial maps the fade runs once and then destroys the unit.
            GameController gameManager = GameObject.Find("GameManager").GetComponent<GameController>();

            if (!gameManager.tutorialMap)
            {
                //Decreases the number of player units if killed during player's turn.
                if (hasMoved > 0 && gameManager.playerTurn && gameObject.tag == "Unit")
                {
                    gameManager.numUnits--;
                }

                dying = true;
                StartCoroutine(dieAnimation());
            }
            else
            {
                //Tutorial version that instead regenerates health
                StartCoroutine(regenerate());
            }

        }

        //Targeting purposes
        //Right now, only player units are meant to appear in levels
        if (active && hasMoved <= 0 && hasActed <= 0)
        {
            // Runs once per unit, because active is cleared here.
            active = false;
            GameObject.Find("GameManager").GetComponent<GameController>().numUnits--;
        }

    }

    //Instead of dying, unit restores its health and mana after a second
    //Used when tutorial is occurring
    IEnumerator regenerate()
    {

        yield return new WaitForSeconds(1f);

        // Bars are redrawn directly, so none of the flashes or sounds from updateHPMP play.
        currentHP = HP;
        currentMP = MP;

        Slider hp = gameObject.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>();
        hp.maxValue = HP;
        hp.value = currentHP;

        Slider mp = gameObject.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Slider>();
        mp.maxValue = MP;
        mp.value = currentMP;

    }

    //'Consumes' the area by rotating clockwise once
    IEnumerator rotateArea() {
        // Turns the unit white for the spin and sets it grey once the area has hidden.
        spinning = true;

        //Make the unit white for the animation
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;

        //Rotate the area
        float duration = 0.5f;
        float startRotation = area.transform.eulerAngles.z;
        float endRotation = startRotation + 360.0f;
        float t = 0.0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            // Interpolates from the start angle to start plus 360 over 0.5 s, and the modulo keeps
            // the angle under 360; starting at 90, halfway gives 270.
            float zRotation = Mathf.Lerp(startRotation, endRotation, t / duration) % 360.0f;
            // Keeps the unit's own x and y rotation and changes only z.
            area.transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, zRotation);
            yield return null;
        }
        area.SetActive(false);
        spinning = false;

        //Return the unit to grey
        gameObject.GetComponent<SpriteRenderer>().color = Color.grey;

    }

    //Disappear to black over a second and a half
    IEnumerator dieAnimation()
    {

        SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer outline = transform.Find("Outline").GetComponent<SpriteRenderer>();
        // The outline turns black first, so its fade starts from black.
        outline.color = Color.black;

        Color startColor = renderer.color;
        Color startOutline = outline.color;
        // Only alpha changes, reaching 0 at 1.5 s, after which the object is destroyed.
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0);
        Color endOutline = new Color(startOutline.r, startOutline.g, startOutline.b, 0);

        float time = 0;
        float duration = 1.5f;

        while (time < duration)
        {
            time += Time.deltaTime;
            outline.color = Color.Lerp(startOutline, endOutline, time / duration);
            renderer.color = Color.Lerp(startColor, endColor, time / duration);
            yield return null;
        }

        Destroy(gameObject);

    }

    /// <summary>
    /// Call after changing attack, mAttack or the weapon so damage matches; a non-empty skill also
    /// plays a blue flash.
    /// </summary>
    public void updateStats(string skill = "") {

        //Caused by cast of an ability, so the unit flashes blue
        if (skill != "") {
            StartCoroutine(changeColor(new Color(0, 0, 0.25f, 1f)));
        }

        if (dmgTag == "magical")
        {
            damage = mAttack + weapon.power;
        } else {
            damage = attack + weapon.power;
        }

    }

    public void updateHPMP() {

        // The slider still holds the old HP, so comparing it with currentHP tells damage from
        // healing; the slider is updated only at the end.
        Slider hp = gameObject.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>();

        //Healing or damage
        if (currentHP < hp.value)
        {
            //Damage = Red + Sound
            StartCoroutine(changeColor(new Color(0.25f, 0f, 0f, 1f)));

            TransitionLoader transition = GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>();
            AudioSource audio = transition.GetComponent<AudioSource>();
            // A hit that brings HP to 0 or below plays the destroy clip instead of the damage
            // clip, and both clips come from the TransitionScreen object.
            if (currentHP <= 0)
            {
                audio.clip = transition.destroy;
                audio.Play();
            }
            else
            {
                audio.clip = transition.damage;
                audio.Play();
            }


        }
        else if (currentHP > hp.value)
        {
            //Heal = Green
            StartCoroutine(changeColor(new Color(0f, 0.25f, 0f, 1f)));
        }

        hp.value = currentHP;

        // The MP bar is updated without any flash.
        hp = gameObject.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Slider>();
        hp.value = currentMP;

    }

    IEnumerator changeColor(Color flash)
    {

        // Tints toward flash over 0.5 s and back to the starting color over 0.5 s.
        SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
        Color startColor = renderer.color;
        Color endColor = flash;

        float time = 0;
        float duration = 0.5f;

        while (time < duration)
        {
            time += Time.deltaTime;
            renderer.color = Color.Lerp(startColor, endColor, time / duration);
            yield return null;
        }

        time = 0;
        duration = 0.5f;

        while (time < duration)
        {
            time += Time.deltaTime;
            renderer.color = Color.Lerp(endColor, startColor, time / duration);
            yield return null;
        }

        // A unit that is no longer active ends on grey instead of the color captured at the start.
        if (!active)
        {
            renderer.color = Color.grey;
        }

    }

    public void attackAnimation(Vector3 enemyPos)
    {

        // The enemy counts as ranged when it is more than 1 away on x or y. The projectile then
        // flies from the unit to enemyPos, or, with no projectile, the unit lunges all the way
        // there and back.
        Vector3 direction = enemyPos - transform.position;
        original = transform.position;

        //Damage more than 1 distance away on either axis is done by a projectile
        if (direction.x > 1 || direction.y > 1 || direction.x < -1 || direction.y < -1)
        {
            if (projectile != null)
            {
                projectile.transform.position = transform.position;
                projectile.SetActive(true);
            } else {
                attacking = 2;
            }
            target = enemyPos;
            //Setup projectile settings, inside of Update() since it requires constant updating
        }
        else
        {
            // Near targets get a half-way lunge; from (0,0) toward an enemy at (1,0) the unit
            // moves to (0.5,0) and returns.
            target = new Vector3(original.x + (direction.x / 2), original.y + (direction.y / 2), original.z);
            attacking = 2;
        }

    }

}
