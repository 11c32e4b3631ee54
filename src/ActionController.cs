/*
 * Carries out a unit's chosen action after a menu pick. A mode number set by the menu handlers
 * routes each frame's keyboard and mouse input to moving, attacking, inventory, waiting, skills,
 * pairing or chain attacks. FixedUpdate counts down a short delay after a mode starts, and only
 * then does Update call Action, whose switch on the mode reads the cancel, cycle and confirm keys.
 * Candidate targets are gathered with a 2D circle overlap into shared lists, and the cycling,
 * preview and confirm steps index into those lists by position. Resolved attacks and chains work
 * out damage from stats, tile bonus and elevation, update HP bars and floating text, and append a
 * line per unit to a results file. Finishing or cancelling a mode sets it back to 0 and resets the
 * lists, indices and arrow markers that mode used.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Sits on the same object as GameController and TutorialController, which it fetches with
/// GetComponent for the turn number and the tutorial checks. The scene must also contain objects
/// named LeftArrow, RightArrow, AttackScreen, MovePoint and ExecuteButton, because they are looked
/// up by name at run time.
/// </summary>
public class ActionController : MonoBehaviour
{
    //Control Variables
    [HideInInspector] public  bool ready;
    /// <summary>
    /// Positions in enemiesAval and alliesAval of the target and the pair partner being cycled.
    /// selectedAlly is -1 while no pairing is under way. Case 8 ignores input until TimeOut sets it
    /// to 0, and each skill confirm charges an action to alliesAval[selectedAlly] whenever
    /// alliesAval is not empty.
    /// </summary>
    [HideInInspector] public int selectedEnemy, selectedAlly;
    /// <summary>
    /// act is the mode that Action switches on: 0 idle, 1 move, 2 attack, 3 inventory, 4 wait, 5
    /// skill, 6 chain target, 7 no input, 8 pair partner choice. selectedItem is the zero-based
    /// inventory slot set by Item1 to Item4.
    /// </summary>
    private int act, selectedItem;
    /// <summary>
    /// Seconds left before a newly started mode accepts input. It is reset to 0.2 on every fixed
    /// step in which act is 0.
    /// </summary>
    private float decay = 0.2f;
    /// <summary>
    /// enemiesAval holds the current targets of whatever kind: enemies, units for buffs, or tiles
    /// for summons. alliesAval holds the pair or chain candidates. syncAllies is the chain being
    /// built, with the lead unit first, and it is only created by Chain.
    /// </summary>
    private List <GameObject> enemiesAval, alliesAval, syncAllies;
    /// <summary>
    /// selectedSkill is either null or a skill type followed by one digit, such as "aoe2". The type
    /// is read with Substring and the slot with the last character minus 48. pairTimeline is the
    /// paired ally's timeline, empty when there is no partner, and it is passed to every UseSkill
    /// call.
    /// </summary>
    private string selectedSkill, pairTimeline = "";
    /// <summary>
    /// True when a buff aimed at another unit has been turned into a targeted skill. While it is
    /// set, cycling targets shows no damage preview.
    /// </summary>
    private bool targetBuff;
    //GameObjects
    public GameObject map, cursor, manager, attackScreen, floatText;
    //Scripts
    private CursorController cc;
    private PopUpSystem pop;
    private Attack atkScript;
    private Move mvScript;
    private Wait wtScript;
    private Inventory invScript;
    private Skill skillScript;
    private Sync syncScript;

    /// <summary>
    /// Builds the two target lists and the helper objects. syncAllies is left null here and exists
    /// only after Chain has run, so case 6 and SyncGo depend on Chain being called first.
    /// </summary>
    void Start() {
        selectedAlly = -1;
        enemiesAval = new List <GameObject>();
        alliesAval = new List <GameObject>();
        cc = cursor.GetComponent<CursorController>();
        pop = manager.GetComponent<PopUpSystem>(); 
        // Each helper gets the cursor, the popup system and a reference to this controller. Move
        // also gets the map.
        mvScript = new Move(map, cursor, pop, this);
        atkScript = new Attack(cursor, pop, this);
        wtScript = new Wait(cursor, pop, this);
        invScript = new Inventory(cursor, pop, this);
        skillScript = new Skill(cursor, pop, this);
        syncScript = new Sync(cursor, pop, this);
    }

    /// <summary>
    /// Input is handled only after FixedUpdate has marked the mode ready. A press in the first
    /// moment after a mode opens, such as the one that picked the menu entry, is therefore not
    /// handled by that mode.
    /// </summary>
    void Update() {
        if (act != 0 && ready) {
            Action();
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime gives the fixed step, so decay falls by one step per
    /// physics tick; with a 0.02 s step it passes zero after roughly ten ticks. ready then stays
    /// true until act returns to 0. Going straight from one non-zero mode to another, as case 8
    /// does into mode 5, therefore adds no new delay.
    /// </summary>
    void FixedUpdate(){
        if (act != 0) {
            if (!ready && decay > 0) {
                decay -= Time.deltaTime;
            }
            if (decay < 0) {
                decay = 0f;
                ready = true;
            } 
        }else {
            ready = false;
            decay = 0.2f;
        }
    }

    /// <summary>
    /// Runs on every frame in which a mode is active and ready. selected is the unit the cursor
    /// picked and tile is the cursor's interactable. color starts as the selected unit's sprite
    /// renderer and is later pointed at outlines and at other units in the cases below.
    /// </summary>
    void Action() {
        GameObject selected = cc.getSelected();
        GameObject tile = cc.getInteractable();
        SpriteRenderer color = selected.GetComponent<SpriteRenderer>();
        switch (act) {
            //Move 
            case 1:
                // Cancelling hides the move range and drops the selection without moving.
                if (Input.GetKeyDown("x")|| Input.GetMouseButtonDown(1))
                {
                    map.GetComponent<TileMap>().cancelMoveRange();
                    cc.cleanSelected();
                    act = 0;
                }else if((Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0)) && tile == null)
                {
                    // Confirming acts only when the cursor has no interactable. The destination is
                    // the scene object named MovePoint, and its x and y are compared for exact
                    // equality with every object tagged Unit.
                    GameObject movePoint = GameObject.Find("MovePoint");
                    GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
                    bool invalid = false;
                    foreach (GameObject unit in units)
                    {
                        // Only Unit-tagged objects are compared; a match on both x and y marks the
                        // tile as occupied.
                        if(unit.transform.position.x == movePoint.transform.position.x && movePoint.transform.position.y == unit.transform.position.y)
                        {
                            invalid = true;
                        }
                    }
                    if (!invalid)
                    {
                        map.GetComponent<TileMap>().move(movePoint.transform.position.x, movePoint.transform.position.y, selected);
                        // A unit with no actions left is greyed, with a black outline, as soon as
                        // it has moved.
                        if(selected.GetComponent<UnitController>().hasActed<=0){
                            color.color = Color.grey;
                            color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                            color.color = Color.black;
                        }
                        cc.cleanSelected();
                        act = 0;
                        // The tutorial only advances when the player finishes the step its current
                        // screen asks for: screen 3 moves, 4 attacks, 5 waits, 6 uses a skill, 8
                        // chains.
                        // A tile out of range moves nothing and leaves hasMoved as it was.
                        if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 3 && selected.GetComponent<UnitController>().hasMoved <= 0){
                            GetComponent<TutorialController>().RevealNext();
                        }
                        // This break is reached for any free tile, in range or not. A tile under
                        // a unit or an ignored input falls through to the outer break and leaves
                        // act at 1.
                        break;
                    }
                }
                break;
            //Attack
            case 2:
                    
                // Cancel parks both arrows far off screen at x -1000, hides the preview, returns
                // the cursor to the attacker and empties the target list.
                if (Input.GetKeyDown("x")|| Input.GetMouseButtonDown(1)) {
                    GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                    GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                    pop.menuAct = false;
                    attackScreen.SetActive(false);
                    act = 0;
                    cc.updateCursor(selected.transform.position);
                    cc.cleanSelected();
                    enemiesAval.Clear();
                    selectedEnemy = 0;
                }else if(Input.GetKeyDown("a")|| Input.GetKeyDown(KeyCode.LeftArrow)){
                    // Cycling wraps around. With three targets, left at index 0 goes to 2 and
                    // right at index 2 goes to 0. The list must hold at least one target for the
                    // indexing below.
                    if (selectedEnemy == 0) {
                        selectedEnemy = enemiesAval.Count - 1;
                    } else {
                        selectedEnemy--;
                    }
                    cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                    // The arrows flank the target only when there is more than one target to
                    // switch between.
                    if (enemiesAval.Count > 1) {
                        GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                    }
                    UnitController enemy = enemiesAval[selectedEnemy].GetComponent<UnitController>();
                    UnitController ally = selected.GetComponent<UnitController>();
                    TileMap map_script = map.GetComponent<TileMap>();
                    // The tile defence bonus and the elevation are read for both units. Each point
                    // of elevation the attacker has above the defender adds 10% to its damage, and
                    // each point below takes 10% off.
                    float tile_player = map_script.getDefenseBoost(selected.transform.position.x, selected.transform.position.y);
                    float tile_enemy = map_script.getDefenseBoost(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                    float elv_player = map_script.getElevation(selected.transform.position.x, selected.transform.position.y);
                    float elv_enemy = map_script.getElevation(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                    float defense;
                    float mdefense;
                    // The attacker's damage type picks which enemy defence applies. "magical" uses
                    // mDefense and every other tag uses defense. The second check picks the
                    // defence for the counterattack the same way.
                    if (ally.dmgTag == "magical"){
                        defense = enemy.mDefense;
                    }else{
                        defense = enemy.defense;
                    }
                    if(enemy.dmgTag == "magical"){
                        mdefense =  ally.mDefense;
                    }else{
                        mdefense =  ally.defense;
                    }
                    // Preview damage is max(0, round(damage * (10 + own elevation - other
                    // elevation) / 10 - defence - tile bonus)). Example: damage 10, elevations 2
                    // and 0, defence 3 and tile bonus 1 give 10 * 1.2 - 3 - 1 = 8. Mathf.Round
                    // takes a .5 value to the even integer, so 2.5 gives 2.
                    string damage = "Ally Damage: " + (Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_player - elv_enemy) / 10) - defense - tile_enemy)))).ToString();
                    // The counter line appears only if the rounded straight-line distance is
                    // within the enemy's range. A diagonal neighbour at about 1.41 rounds to 1, so
                    // it counts as range 1.
                    if (Mathf.Round(Vector3.Distance(selected.transform.position, enemiesAval[selectedEnemy].transform.position)) <= enemy.range) {
                        damage += "\nEnemy Damage: " + (Mathf.Max(0, (Mathf.Round(enemy.damage * ((10 + elv_enemy - elv_player) / 10) - mdefense - tile_player)))).ToString();
                    }
                    // The text goes onto the object named AttackScreen and changes only when the
                    // target is cycled.
                    GameObject.Find("AttackScreen").GetComponent<TextMeshProUGUI> ().text = damage;
                    
                }else if(Input.GetKeyDown("d")|| Input.GetKeyDown(KeyCode.RightArrow)){
                    // Steps forward with wrap-around, then builds the same preview as the left
                    // branch.
                    if (selectedEnemy == (enemiesAval.Count)-1) {
                        selectedEnemy = 0;
                    } else {
                        selectedEnemy++;
                    }
                    cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                    if (enemiesAval.Count > 1) {
                        GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                    }
                    UnitController enemy = enemiesAval[selectedEnemy].GetComponent<UnitController>();
                    UnitController ally = selected.GetComponent<UnitController>();
                    TileMap map_script = map.GetComponent<TileMap>();
                    float tile_player = map_script.getDefenseBoost(selected.transform.position.x, selected.transform.position.y);
                    float tile_enemy = map_script.getDefenseBoost(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                    float elv_player = map_script.getElevation(selected.transform.position.x, selected.transform.position.y);
                    float elv_enemy = map_script.getElevation(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                    float defense;
                    float mdefense;
                    if (ally.dmgTag == "magical"){
                        defense = enemy.mDefense;
                    }else{
                        defense = enemy.defense;
                    }
                    if(enemy.dmgTag == "magical"){
                        mdefense =  ally.mDefense;
                    }else{
                        mdefense =  ally.defense;
                    }
                    string damage = "Ally Damage: " + (Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_player - elv_enemy) / 10) - defense - tile_enemy)))).ToString();
                    if (Mathf.Round(Vector3.Distance(selected.transform.position, enemiesAval[selectedEnemy].transform.position)) <= enemy.range) {
                        damage += "\nEnemy Damage: " + (Mathf.Max(0, (Mathf.Round(enemy.damage * ((10 + elv_enemy - elv_player) / 10) - mdefense - tile_player)))).ToString();
                    }
                    GameObject.Find("AttackScreen").GetComponent<TextMeshProUGUI> ().text = damage;
                    
                }else if(Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0)) {
                    // Confirm resolves the fight at once: the arrows are parked first, then the
                    // same formula as the preview is applied to HP.
                    GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                    GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                    UnitController enemy = enemiesAval[selectedEnemy].GetComponent<UnitController>();
                    UnitController ally = selected.GetComponent<UnitController>();
                    TileMap map_script = map.GetComponent<TileMap>();
                    float tile_player = map_script.getDefenseBoost(selected.transform.position.x, selected.transform.position.y);
                    float tile_enemy = map_script.getDefenseBoost(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                    float elv_player = map_script.getElevation(selected.transform.position.x, selected.transform.position.y);
                    float elv_enemy = map_script.getElevation(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                    string s1 = "";
                    string s2 = "";
                    // The distance is rounded once and reused for the counterattack check.
                    float distance = Mathf.Round(Vector3.Distance(selected.transform.position, enemiesAval[selectedEnemy].transform.position));
                    float defense;
                    float mdefense;
                    if (ally.dmgTag == "magical"){
                        defense = enemy.mDefense;
                    }else{
                        defense = enemy.defense;
                    }
                    if(enemy.dmgTag == "magical"){
                        mdefense =  ally.mDefense;
                    }else{
                        mdefense =  ally.defense;
                    }
                    // HP drops by the rounded, non-negative amount. Nothing here holds it at zero,
                    // so the slider receives whatever value results.
                    enemy.currentHP -= Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_player - elv_enemy) / 10) - defense - tile_enemy)));
                    s1 += "-" + (Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_player - elv_enemy) / 10) - defense - tile_enemy)))).ToString() + "\n"; 
                    ally.attackAnimation(enemiesAval[selectedEnemy].transform.position);
                    enemy.updateHPMP();
                    // The defender strikes back only if it survived and the rounded distance is
                    // within its range. The counter uses the attacker's defence, chosen by the
                    // enemy's damage type.
                    if (enemy.currentHP > 0 && distance <= enemy.range) {
                        ally.currentHP -= Mathf.Max(0, (Mathf.Round(enemy.damage * ((10+ elv_enemy - elv_player) / 10) - mdefense - tile_player)));
                        s2 += "-" + (Mathf.Max(0, (Mathf.Round(enemy.damage * ((10+ elv_enemy - elv_player) / 10) - mdefense - tile_player)))).ToString() + "\n"; 
                        enemy.attackAnimation(selected.transform.position);
                        ally.updateHPMP();
                    }
                    // GetChild(0).GetChild(0) is each unit's HP slider, and both sliders are
                    // written even when no counter happened.
                    enemiesAval[selectedEnemy].transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>().value = enemy.currentHP;
                    selected.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>().value = ally.currentHP;
                    // floatText acts as a template: its colour and text are set just before each
                    // Instantiate, so each spawned copy carries the values of that moment. s2
                    // stays empty when there was no counter, which spawns a blank label on the
                    // attacker.
                    floatText.GetComponent<TextMesh>().color = enemiesAval[selectedEnemy].transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color;
                    floatText.GetComponent<TextMesh>().text = s1;
                    Instantiate(floatText, enemiesAval[selectedEnemy].transform.position, Quaternion.identity, enemiesAval[selectedEnemy].transform);
                    floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color;
                    floatText.GetComponent<TextMesh>().text = s2;
                    Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);
                    // Each resolved attack appends one line, "<name> on Turn <n>: Attack", to
                    // Results/to_deliver.txt. The writer is opened in append mode and closed right
                    // away, and StreamWriter needs the Results folder to exist already.
                    int turn = GetComponent<GameController>().currentTurn;
                    string unit = selected.name;
                    StreamWriter sw = new StreamWriter("Results/to_deliver.txt", true);
                    sw.WriteLine(unit + " on Turn " + turn + ": Attack");
                    sw.Close();
                    pop.menuAct = false;
                    attackScreen.SetActive(false);
                    act = 0;
                    // Attacking spends one action. The greying check here compares both counters
                    // with 0 for equality.
                    ally.hasActed -= 1;
                    cc.cleanSelected();
                    selectedEnemy = 0;
                    if(ally.hasMoved == 0 && ally.hasActed == 0){
                        color.color = Color.grey;
                        color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                        color.color = Color.black;
                        cc.cleanInteractable();
                    }
                    enemiesAval.Clear();
                    
                    cc.updateCursor(selected.transform.position);
                    
                    if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 4){
                        GetComponent<TutorialController>().RevealNext();
                    }
                }
                break;
            //Inventory
            case 3:
                // Cancel steps back one level. With an item panel open it closes that panel and
                // focuses the first slot button so keyboard navigation has a target; otherwise it
                // closes the whole inventory and ends the mode.
                if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                    if(pop.itemAct){
                        pop.ItemDown(selectedItem);
                        GameObject.Find("InvSlot1").GetComponent<Button>().Select();
                    }else{
                        pop.InventoryDown();
                        pop.menuAct = false;
                        cc.cleanSelected();
                        act = 0;
                    }
                }
                break;
            //Wait
            case 4:
                // Wait needs no key. It runs on the first ready frame, zeroes both counters so the
                // unit is spent, greys it, logs a Wait line and ends the mode.
                selected.GetComponent<UnitController>().hasActed = 0;
                selected.GetComponent<UnitController>().hasMoved = 0;
                Debug.Log(selected.name);
                color.color = Color.grey;
                color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                color.color = Color.black;
                int turn1 = GetComponent<GameController>().currentTurn;
                string unit1 = selected.name;
                StreamWriter sw1 = new StreamWriter("Results/to_deliver.txt", true);
                sw1.WriteLine(unit1 + " on Turn " + turn1+ ": Wait");
                sw1.Close();
                cc.cleanSelected();
                cc.cleanInteractable();
                act = 0;
                if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 5){
                    GetComponent<TutorialController>().RevealNext();
                }
                break;
            //Skills
            case 5:
                // Until AssistSkill fills in a type, only cancel is read, and cancel also closes
                // the skill menu. A bare digit from Skill1 to Skill4 gives an empty type that
                // matches no branch, so input is ignored until AssistSkill has run.
                if(selectedSkill == null)
                {
                    //Skill Select
                    if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                        cc.cleanSelected();
                        alliesAval.Clear();
                        selectedAlly = -1;
                        pairTimeline = "";
                        act = 0;
                        pop.SkillsDown();
                        pop.menuAct = false;
                    }
                }else if(selectedSkill.Substring(0,selectedSkill.Length -1 ) == "buff")
                {
                    //Buff
                    if(Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0))
                    {
                        // Substring drops the last character to get the type, and the last
                        // character minus 48 turns the digit into a slot: "buff2" gives type
                        // "buff" and slot 2, so only single-digit slots fit. A buff passes every
                        // unit in enemiesAval to UseSkill in one call.
                        skillScript.UseSkill(selectedSkill[selectedSkill.Length - 1] - 48, enemiesAval.ToArray(), pairTimeline);
                        // If a partner was paired in case 8, it also spends an action and greys
                        // out when it has none left. selectedAlly must then point inside
                        // alliesAval.
                        if(alliesAval.Count > 0){
                            alliesAval[selectedAlly].GetComponent<UnitController>().hasActed -= 1;
                            if (alliesAval[selectedAlly].GetComponent<UnitController>().hasMoved <= 0 && alliesAval[selectedAlly].GetComponent<UnitController>().hasActed <= 0) {
                                color = alliesAval[selectedAlly].GetComponent<SpriteRenderer>();
                                color.color = Color.grey;
                                color = alliesAval[selectedAlly].transform.Find("Outline").GetComponent<SpriteRenderer>();
                                color.color = Color.black;
                            }
                        }
                        if(enemiesAval.Count > 0){
                            // Each target's light-blue highlight goes back to black, and targets
                            // with no actions left are also greyed.
                            foreach (GameObject enemy in enemiesAval) {
                                color = enemy.GetComponent<SpriteRenderer>();
                                if (enemy.GetComponent<UnitController>().hasMoved <=0 && enemy.GetComponent<UnitController>().hasActed <= 0) {
                                    color.color = Color.grey;
                                    color = enemy.transform.Find("Outline").GetComponent<SpriteRenderer>();
                                    color.color = Color.black;
                                }else{
                                    color = enemy.transform.Find("Outline").GetComponent<SpriteRenderer>();
                                    color.color = Color.black;
                                }
                            }
                        }
                        // The caster is greyed if it is spent. Otherwise its outline is set to the
                        // same light blue used for highlights.
                        color = selected.GetComponent<SpriteRenderer>();
                        if (selected.GetComponent<UnitController>().hasMoved <= 0 && selected.GetComponent<UnitController>().hasActed <= 0) {
                            color.color = Color.grey;
                            color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                            color.color = Color.black;
                        }else{
                            color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                            color.color = new Color(104f/255f, 197f/255f, 243f/255f);
                        }
                        // All skill state is cleared together, so the next menu pick starts with
                        // no skill, no partner and no timeline.
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        selectedEnemy = 0;
                        pop.menuAct = false;
                        act = 0;
                        cc.cleanSelected();
                        selectedSkill = null;
                        selectedAlly = -1;
                        pairTimeline = "";
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                        if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 6){
                        GetComponent<TutorialController>().RevealNext();
                        }
                    }else if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                        // Cancelling a buff undoes the highlights without spending any action.
                        foreach(GameObject enemy in enemiesAval){
                            color = enemy.transform.Find("Outline").GetComponent<SpriteRenderer>();
                            color.color = Color.black;
                        }
                        color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                        color.color = new Color(104f/255f, 197f/255f, 243f/255f);
                        pop.menuAct = false;
                        cc.cleanSelected();
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        selectedEnemy = 0;
                        selectedSkill = null;
                        act = 0;
                        selectedAlly = -1;
                        pairTimeline = "";
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                    }
                }else if(selectedSkill.Substring(0,selectedSkill.Length -1 ) == "targeted")
                {
                    // Cancel mirrors the attack cancel and also clears the skill, the partner and
                    // targetBuff.
                    if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                        pop.menuAct = false;
                        targetBuff = false;
                        attackScreen.SetActive(false);
                        act = 0;
                        cc.updateCursor(selected.transform.position);
                        cc.cleanSelected();
                        selectedEnemy = 0;
                        selectedSkill = null;
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        selectedAlly = -1;
                        pairTimeline = "";
                    }else if(Input.GetKeyDown("a")|| Input.GetKeyDown(KeyCode.LeftArrow)){
                        if (selectedEnemy == 0) {
                            selectedEnemy = enemiesAval.Count - 1;
                        } else {
                            selectedEnemy--;
                        }
                        cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                        if (enemiesAval.Count > 1) {
                            GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        }
                        // There is no preview for buffs turned into targeted skills, nor for the
                        // skill named "Magic Missile". Other targeted skills show only the
                        // caster's damage, with no counter line.
                        if (!targetBuff) {
                            if (selected.GetComponent<UnitController>().actives[selectedSkill[selectedSkill.Length - 1] - 48].name != "Magic Missile") {
                                UnitController enemy = enemiesAval[selectedEnemy].GetComponent<UnitController>();
                                UnitController ally = selected.GetComponent<UnitController>();
                                TileMap map_script = map.GetComponent<TileMap>();
                                float tile_enemy = map_script.getDefenseBoost(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                                float elv_player = map_script.getElevation(selected.transform.position.x, selected.transform.position.y);
                                float elv_enemy = map_script.getElevation(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);

                                if (enemiesAval.Count > 1) {
                                    GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                                    GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                                }
                                float defense;
                                if (ally.dmgTag == "magical"){
                                    defense = enemy.mDefense;
                                }else{
                                    defense = enemy.defense;
                                }
                                string damage = "Ally Damage: " + (Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_player - elv_enemy) / 10) - defense - tile_enemy)))).ToString();
                                GameObject.Find("AttackScreen").GetComponent<TextMeshProUGUI> ().text = damage;
                            }
                        }
                    }else if(Input.GetKeyDown("d")|| Input.GetKeyDown(KeyCode.RightArrow)){
                        if (selectedEnemy == (enemiesAval.Count)-1) {
                            selectedEnemy = 0;
                        } else {
                            selectedEnemy++;
                        }
                        cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                        if (enemiesAval.Count > 1) {
                            GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        }
                        if (!targetBuff) {
                            if (selected.GetComponent<UnitController>().actives[selectedSkill[selectedSkill.Length - 1] - 48].name != "Magic Missile") {
                                UnitController enemy = enemiesAval[selectedEnemy].GetComponent<UnitController>();
                                UnitController ally = selected.GetComponent<UnitController>();
                                TileMap map_script = map.GetComponent<TileMap>();
                                float tile_enemy = map_script.getDefenseBoost(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                                float elv_player = map_script.getElevation(selected.transform.position.x, selected.transform.position.y);
                                float elv_enemy = map_script.getElevation(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
                                float defense;
                                if (ally.dmgTag == "magical"){
                                    defense = enemy.mDefense;
                                }else{
                                    defense = enemy.defense;
                                }
                                string damage = "Ally Damage: " + (Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_player - elv_enemy) / 10) - defense - tile_enemy)))).ToString();
                                GameObject.Find("AttackScreen").GetComponent<TextMeshProUGUI> ().text = damage;
                            }
                        }
                
                    }else if(Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0)) {
                        // A targeted skill gets a one-element array holding the chosen target.
                        // Unlike the buff branch, the caster's colours are not changed here.
                        skillScript.UseSkill(selectedSkill[selectedSkill.Length - 1] - 48, new GameObject[1] { enemiesAval[selectedEnemy]}, pairTimeline);
                        if(alliesAval.Count > 0){
                            alliesAval[selectedAlly].GetComponent<UnitController>().hasActed -= 1;
                            if (alliesAval[selectedAlly].GetComponent<UnitController>().hasMoved <= 0 && alliesAval[selectedAlly].GetComponent<UnitController>().hasActed <= 0) {
                                color = alliesAval[selectedAlly].GetComponent<SpriteRenderer>();
                                color.color = Color.grey;
                                color = alliesAval[selectedAlly].transform.Find("Outline").GetComponent<SpriteRenderer>();
                                color.color = Color.black;
                            }
                        }
                        cc.updateCursor(selected.transform.position); 
                        selectedEnemy = 0;
                        selectedSkill = null;
                        pop.menuAct = false;
                        targetBuff = false;
                        attackScreen.SetActive(false);
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        cc.cleanSelected();
                        act = 0;
                        selectedAlly = -1;
                        pairTimeline = "";
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                        if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 6){
                            GetComponent<TutorialController>().RevealNext();
                        }
                                
                    }

                }else if(selectedSkill.Substring(0,selectedSkill.Length -1 ) == "aoe")
                {
                    //AOE
                    if(Input.GetKeyDown("x") || Input.GetMouseButtonDown(1)){
                        // An area skill has no cycling. Every highlighted target is hit together,
                        // so both cancel and confirm reset all the red outlines to black.
                        pop.menuAct = false;
                        act = 0;
                        selectedEnemy = 0;
                        selectedSkill = null;
                        foreach(GameObject enemy in enemiesAval){
                            color = enemy.transform.Find("Outline").GetComponent<SpriteRenderer>();
                            color.color = Color.black;
                        }
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        cc.cleanSelected();
                        targetBuff = false;
                        selectedAlly = -1;
                        pairTimeline = "";
                    }else if(Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0)){
                        // All targets found in the circle are passed to UseSkill as one array.
                        skillScript.UseSkill(selectedSkill[selectedSkill.Length - 1] - 48, enemiesAval.ToArray(), pairTimeline);
                        if(alliesAval.Count > 0){
                            alliesAval[selectedAlly].GetComponent<UnitController>().hasActed -= 1;
                            if (alliesAval[selectedAlly].GetComponent<UnitController>().hasMoved <= 0 && alliesAval[selectedAlly].GetComponent<UnitController>().hasActed <= 0) {
                                color = alliesAval[selectedAlly].GetComponent<SpriteRenderer>();
                                color.color = Color.grey;
                                color = alliesAval[selectedAlly].transform.Find("Outline").GetComponent<SpriteRenderer>();
                                color.color = Color.black;
                            }
                        }
                        selectedEnemy = 0;
                        selectedSkill = null;
                        pop.menuAct = false;
                        foreach(GameObject enemy in enemiesAval){
                            color = enemy.transform.Find("Outline").GetComponent<SpriteRenderer>();
                            color.color = Color.black;
                        }
                        enemiesAval.Clear();
                        cc.cleanSelected();
                        act = 0;
                        targetBuff = false;
                        selectedAlly = -1;
                        pairTimeline = "";
                        alliesAval.Clear();
                        if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 6){
                            GetComponent<TutorialController>().RevealNext();
                        }
                    }
                }else if(selectedSkill.Substring(0,selectedSkill.Length -1 ) == "summon")
                {
                    //Summon
                    if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                        pop.menuAct = false;
                        targetBuff = false;
                        attackScreen.SetActive(false);
                        act = 0;
                        cc.updateCursor(selected.transform.position);
                        cc.cleanSelected();
                        selectedEnemy = 0;
                        selectedSkill = null;
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        selectedAlly = -1;
                        pairTimeline = "";
                    }else if(Input.GetKeyDown("a")|| Input.GetKeyDown(KeyCode.LeftArrow)){
                        // Summon targets are tiles, so cycling moves the cursor between free tiles
                        // with no damage preview.
                        if (selectedEnemy == 0) {
                            selectedEnemy = enemiesAval.Count - 1;
                        } else {
                            selectedEnemy--;
                        }
                        cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                        if (enemiesAval.Count > 1) {
                            GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        }
                    }else if(Input.GetKeyDown("d")|| Input.GetKeyDown(KeyCode.RightArrow)){
                        if (selectedEnemy == (enemiesAval.Count)-1) {
                            selectedEnemy = 0;
                        } else {
                            selectedEnemy++;
                        }
                        cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                        if (enemiesAval.Count > 1) {
                            GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        }
                    }else if(Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0)) {
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                        // The chosen tile is passed as the single target.
                        skillScript.UseSkill(selectedSkill[selectedSkill.Length - 1] - 48, new GameObject[1] { enemiesAval[selectedEnemy]}, pairTimeline);
                        if(alliesAval.Count > 0){
                            alliesAval[selectedAlly].GetComponent<UnitController>().hasActed -= 1;
                            if (alliesAval[selectedAlly].GetComponent<UnitController>().hasMoved <= 0 && alliesAval[selectedAlly].GetComponent<UnitController>().hasActed <= 0) {
                                color = alliesAval[selectedAlly].GetComponent<SpriteRenderer>();
                                color.color = Color.grey;
                                color = alliesAval[selectedAlly].transform.Find("Outline").GetComponent<SpriteRenderer>();
                                color.color = Color.black;
                            }
                        }
                        cc.updateCursor(selected.transform.position); 
                        selectedEnemy = 0;
                        selectedSkill = null;
                        pop.menuAct = false;
                        targetBuff = false;
                        attackScreen.SetActive(false);
                        enemiesAval.Clear();
                        alliesAval.Clear();
                        cc.cleanSelected();
                        act = 0;
                        selectedAlly = -1;
                        pairTimeline = "";
                        if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 6){
                            GetComponent<TutorialController>().RevealNext();
                        }
                    }
                }
                break;
            //Sync 
            case 6:
                // The lead's outline is coloured light blue again on every ready frame while a
                // chain target is being chosen.
                color = selected.transform.Find("Outline").GetComponent<SpriteRenderer>();
                color.color = new Color(104f/255f, 197f/255f, 243f/255f);
                // Cancel clears the member highlights, closes the chain panel for the current
                // candidates and empties syncAllies. syncAllies must already exist, so Chain has
                // to have run first.
                if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                    foreach (GameObject ally in syncAllies) {
                        color = ally.transform.Find("Outline").GetComponent<SpriteRenderer>();
                        color.color = Color.black;
                    }
                    GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                    GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                    pop.ChainDown(alliesAval);
                    pop.menuAct = false;
                    act = 0;
                    cc.updateCursor(selected.transform.position);
                    cc.cleanSelected();
                    selectedEnemy = 0;
                    enemiesAval.Clear();
                    alliesAval.Clear();
                    syncAllies.Clear();
                }else if(Input.GetKeyDown("a")|| Input.GetKeyDown(KeyCode.LeftArrow)){
                    // Switching target rebuilds the candidates. Old highlights are cleared, the
                    // panel for the old list is closed, alliesToSync finds the units that can
                    // reach the new target, and the chain restarts with only the lead, so earlier
                    // picks are lost.
                    foreach (GameObject ally in syncAllies) {
                        color = ally.transform.Find("Outline").GetComponent<SpriteRenderer>();
                        color.color = Color.black;
                    }
                    if (selectedEnemy == 0) {
                        selectedEnemy = enemiesAval.Count - 1;
                    } else {
                        selectedEnemy--;
                    }
                    cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                    if (enemiesAval.Count > 1) {
                        GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                    }
                    // ChainDown receives the old list before alliesAval is replaced, so the panel
                    // being closed matches the one that was opened.
                    pop.ChainDown(alliesAval);
                    alliesAval = alliesToSync(selected, enemiesAval[selectedEnemy]);
                    syncAllies.Clear();
                    syncAllies.Add(selected);
                    pop.ChainUp(alliesAval, selected);
                }else if(Input.GetKeyDown("d")|| Input.GetKeyDown(KeyCode.RightArrow)){
                    foreach (GameObject ally in syncAllies) {
                        color = ally.transform.Find("Outline").GetComponent<SpriteRenderer>();
                        color.color = Color.black;
                    }
                    if (selectedEnemy == (enemiesAval.Count)-1) {
                        selectedEnemy = 0;
                    } else {
                        selectedEnemy++;
                    }
                    cc.updateCursor(enemiesAval[selectedEnemy].transform.position);
                    if (enemiesAval.Count > 1) {
                        GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x - 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                        GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[selectedEnemy].transform.position.x + 0.5f, enemiesAval[selectedEnemy].transform.position.y, enemiesAval[selectedEnemy].transform.position.z);
                    }
                    pop.ChainDown(alliesAval);
                    alliesAval = alliesToSync(selected, enemiesAval[selectedEnemy]);
                    syncAllies.Clear();
                    syncAllies.Add(selected);
                    pop.ChainUp(alliesAval, selected);
                 }
                break;
            // Mode 7 reads no input. Frames pass without effect until act is changed from outside
            // this switch.
            case 7:
                break;
            case 8:
                // Input is ignored until TimeOut sets selectedAlly to 0, which happens 0.2 s after
                // PairUp.
                if(selectedAlly != -1){
                    if(Input.GetKeyDown("x")  || Input.GetMouseButtonDown(1)){
                        pop.menuAct = false;
                        act = 0;
                        cc.updateCursor(selected.transform.position);
                        cc.cleanSelected();
                        alliesAval.Clear();
                        selectedAlly = -1;
                        GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                        GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                    }else if(Input.GetKeyDown("a")|| Input.GetKeyDown(KeyCode.LeftArrow)){
                        if (selectedAlly == 0) {
                            selectedAlly = alliesAval.Count - 1;
                        } else {
                            selectedAlly--;
                        }
                        // Pair partners are cycled the same way as targets, with the arrows tinted
                        // light blue.
                        cc.updateCursor(alliesAval[selectedAlly].transform.position);
                        if(alliesAval.Count > 1){
                            GameObject.Find("LeftArrow").transform.position = new Vector3(alliesAval[selectedAlly].transform.position.x - 0.5f, alliesAval[selectedAlly].transform.position.y, alliesAval[selectedAlly].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(alliesAval[selectedAlly].transform.position.x + 0.5f, alliesAval[selectedAlly].transform.position.y, alliesAval[selectedAlly].transform.position.z);
                            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                        }
                    }else if(Input.GetKeyDown("d")|| Input.GetKeyDown(KeyCode.RightArrow)){
                        if (selectedAlly == (alliesAval.Count)-1) {
                            selectedAlly = 0;
                        } else {
                            selectedAlly++;
                        }
                        cc.updateCursor(alliesAval[selectedAlly].transform.position);
                        if(alliesAval.Count > 1){
                            GameObject.Find("LeftArrow").transform.position = new Vector3(alliesAval[selectedAlly].transform.position.x - 0.5f, alliesAval[selectedAlly].transform.position.y, alliesAval[selectedAlly].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(alliesAval[selectedAlly].transform.position.x + 0.5f, alliesAval[selectedAlly].transform.position.y, alliesAval[selectedAlly].transform.position.z);
                            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                        }
                    }else if(Input.GetKeyDown("z")|| Input.GetMouseButtonDown(0)) {
                    // Confirm moves to the skill mode without a new delay. It stores the partner's
                    // timeline for UseSkill and keeps selectedAlly, so the later skill confirm can
                    // charge that partner an action.
                    act = 5;
                    pairTimeline = alliesAval[selectedAlly].GetComponent<UnitController>().timeline;
                    cc.updateCursor(selected.transform.position);
                    skillScript.OpenSkills();
                    GameObject.Find("LeftArrow").transform.position = new Vector3(-1000, 0, 0);
                    GameObject.Find("RightArrow").transform.position = new Vector3(-1000, 0, 0);
                    }
                }
                break;
        }
    }

    //Menu Actions
    //Attack
    public void Attack() {
        // The mode is set before AttackAction runs, so the start delay is already counting, and
        // then the popup menu is closed.
        act = 2;
        atkScript.AttackAction();
        pop.PopDown();
    }

    //Trade
    public void TradeItem() {
    }

    //Move
    public void Move() {
        mvScript.MoveAction();
    }

    //Wait
    public void Wait() {
        wtScript.WaitAction();
    }

    //Inventory
    public void Inventory() {
        invScript.OpenInventory();
    }

    /// <summary>
    /// Uses the slot last chosen by Item1 to Item4, then drops the cursor selection.
    /// </summary>
    public void SelectItem() {
        invScript.UseItem(selectedItem);
        cc.cleanSelected();
    }

    /// <summary>
    /// Item1 to Item4 map to slots 0 to 3 and open that slot's item panel. A later cancel in mode 3
    /// closes the panel using the same index.
    /// </summary>
    public void Item1() {
        selectedItem = 0;
        pop.ItemUp(0);
    }

    public void Item2() {
        selectedItem = 1;
        pop.ItemUp(1);
    }

    public void Item3() {
        selectedItem = 2;
        pop.ItemUp(2);
    }

    public void Item4() {
        selectedItem = 3;
        pop.ItemUp(3);
    }

    //Skills
    public void OpenSkills() {
        skillScript.OpenSkills();
    }

    /// <summary>
    /// Called by name 0.2 s after Skill1 to Skill4, while selectedSkill is still a bare digit. It
    /// looks the slot up in the unit's actives, puts the skill's type in front of the digit, and
    /// fills enemiesAval according to type and target. The buff branch and the final branch leave
    /// act as it is, while the targeted and summon branches set it to 5.
    /// </summary>
    public void AssistSkill() {
        GameObject selected = cc.getSelected();
        UnitController acting = selected.GetComponent<UnitController>();
        // int.Parse needs selectedSkill to be a plain digit at this point. Both lookups read the
        // same slot before selectedSkill is rewritten.
        string type = acting.actives[int.Parse(selectedSkill)].target;
        selectedSkill = acting.actives[int.Parse(selectedSkill)].type + selectedSkill;
        if(selectedSkill.Substring(0, selectedSkill.Length-1) == "buff"){
            // A self buff targets only the caster, which is highlighted and added to enemiesAval.
            if(type == "self"){
                selected.transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                enemiesAval.Add(selected);
            }else if (type == "other"){
                enemiesAval = checkTarget(acting.actives[selectedSkill[selectedSkill.Length - 1] - 48].range, selected, "Unit");
                if(enemiesAval.Count == 0){
                    selectedSkill = null;
                    Debug.Log("No targets in range!");
                } else {
                    selectedSkill = "targeted" + selectedSkill[selectedSkill.Length - 1];
                    targetBuff = true;
                    if (enemiesAval.Count > 0) {
                        cursor.GetComponent<CursorController>().updateCursor(enemiesAval[0].transform.position);
                        if (enemiesAval.Count > 1) {
                            GameObject.Find("LeftArrow").transform.position = new Vector3(enemiesAval[0].transform.position.x - 0.5f, enemiesAval[0].transform.position.y, enemiesAval[0].transform.position.z);
                            GameObject.Find("RightArrow").transform.position = new Vector3(enemiesAval[0].transform.position.x + 0.5f, enemiesAval[0].transform.position.y, enemiesAval[0].transform.position.z);
                            GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = new Color(104f / 255f, 197f / 255f, 243f / 255f);
                            GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = new Color(104f / 255f, 197f / 255f, 243f / 255f);
                        }
                    }
                }
            }else{
                // Any other target value buffs every unit in range plus the caster, all
                // highlighted together.
                enemiesAval = checkTarget(acting.actives[selectedSkill[selectedSkill.Length - 1] - 48].range, selected, "Unit");
                enemiesAval.Add(selected);
                foreach(GameObject enemy in enemiesAval){
                    enemy.transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                }
            }
        }else if(selectedSkill.Substring(0, selectedSkill.Length - 1) == "targeted"){
            //spell targeted
            if(acting.actives[selectedSkill[selectedSkill.Length - 1] - 48].name == "Magic Missile"){
                // A targeted spell reuses the attack's target search; for the skill named "Magic
                // Missile" it passes false to AttackAction.
                atkScript.AttackAction(false);
            }else{
                atkScript.AttackAction();
            }
            
            act = 5;
        }else if(selectedSkill.Substring(0,selectedSkill.Length -1 ) == "summon"){
            // A summon looks for Tile-tagged colliders in range. It then drops tiles with a
            // movement cost of 8 or more, and tiles whose x and y match any Enemy or Unit object.
            enemiesAval = checkTarget(acting.actives[selectedSkill[selectedSkill.Length - 1] - 48].range,selected, "Tile");
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            GameObject[] allies = GameObject.FindGameObjectsWithTag("Unit");
            bool found = false;
            // After a removal, i-- makes the loop revisit the same index, which now holds the next
            // tile. found is tested before the index is read, so once the single removal for a
            // pass has happened, no later comparison reads enemiesAval[i], which may then be -1.
            for (int i = 0; i < enemiesAval.Count; i++) {
                if(enemiesAval[i].GetComponent<TileType>().movementCost >= 8){
                    enemiesAval.Remove(enemiesAval[i]);
                    i--;
                } else {
                    foreach (GameObject enemy in enemies) {
                        if (!found && enemiesAval[i].transform.position.x == enemy.transform.position.x && enemiesAval[i].transform.position.y == enemy.transform.position.y) {
                            enemiesAval.Remove(enemiesAval[i]);
                            found = true;
                            i--;
                        }
                    }
                    foreach (GameObject ally in allies) {
                        if (!found && enemiesAval[i].transform.position.x == ally.transform.position.x && enemiesAval[i].transform.position.y == ally.transform.position.y) {
                            Debug.Log(ally.name);
                            enemiesAval.Remove(enemiesAval[i]);
                            found = true;
                            i--;
                        }
                    }
                    found = false;
                }
            }
            // At least one tile must survive the filter, because getEnemy(0) reads the first
            // entry.
            cursor.GetComponent<CursorController>().updateCursor(getEnemy(0).transform.position);
            if (getEnemies().Count > 1) {
                GameObject.Find("LeftArrow").transform.position = new Vector3(getEnemy(0).transform.position.x - 0.5f, getEnemy(0).transform.position.y, getEnemy(0).transform.position.z);
                GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = Color.red;
                GameObject.Find("RightArrow").transform.position = new Vector3(getEnemy(0).transform.position.x + 0.5f, getEnemy(0).transform.position.y, getEnemy(0).transform.position.z);
                GameObject.Find("LeftArrow").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
                GameObject.Find("RightArrow").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
            }
            selectedEnemy = 0;
            act = 5;
        }else{
            // Every other type, such as aoe, outlines all Enemy-tagged targets in range in red.
            enemiesAval = checkTarget(acting.actives[selectedSkill[selectedSkill.Length - 1] - 48].range, selected, "Enemy");
            foreach(GameObject enemy in enemiesAval){
                enemy.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.red;
            }
        }        
        // The skill menu closes on every path, including the one with no targets.
        pop.SkillsDown();
    }

    /// <summary>
    /// Skill1 to Skill4 store the slot as a digit string and call AssistSkill by name after 0.2 s.
    /// Renaming AssistSkill breaks these Invoke calls without any compile error.
    /// </summary>
    public void Skill1() {
        selectedSkill = "0";
        Invoke("AssistSkill",0.2f);
    }

    public void Skill2() {
        selectedSkill = "1";
        Invoke("AssistSkill",0.2f);
    }

    public void Skill3() {
        selectedSkill = "2";
        Invoke("AssistSkill",0.2f);
    }

    public void Skill4() {
        selectedSkill = "3";
        Invoke("AssistSkill",0.2f);
    }

    //Sync
    public void Sync() {
        // Swaps the action popup for the sync panel of the selected unit and marks a menu as
        // active.
        pop.PopDown();
        pop.SyncUp(cc.getSelected());
        pop.menuAct = true;
    }
    //Pair
    public void PairUp() {
        // Pairing starts with selectedAlly at -1. TimeOut, invoked by name 0.2 s later, sets it to
        // 0, so case 8 begins taking input on the first candidate.
        syncScript.PairAction();
        Invoke("TimeOut", 0.2f);
    }

    public void TimeOut(){
        selectedAlly = 0;
    }
    //Chain
    public void Chain() {
        // Chain starts the member list with the lead unit. The "-2" shown here matches the 2 MP
        // taken in SyncAction.
        syncScript.SyncAction();
        // A new list is made on every Chain, so earlier members are never carried over.
        syncAllies = new List<GameObject>();
        GameObject selected = cc.getSelected();
        // The label colour comes from the image under the unit's second bar, the same one SyncGo
        // uses for its MP label.
        floatText.GetComponent<TextMesh>().color = selected.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<Image>().color;
        floatText.GetComponent<TextMesh>().text = "-2";
        Instantiate(floatText, selected.transform.position, Quaternion.identity, selected.transform);
        syncAllies.Add(selected);
    }

    //Sync Functions
    public float getPros(string type) {
        switch (type) {
            //Unit Type Modifiers increase by 50%
            case "offense":
                return 1.5f;
                break;
            case "defense":
                return 1.5f;
                break;
            case "rounded":
                return 1.5f;
                break;
            case "support":
                return 1.5f;
                break;
            default:
                return 1.5f;
                break;
        }
    }
    /// <summary>
    /// Returns 0.75 for every type, known or not.
    /// </summary>
    public float getCons(string type) {
        switch (type) {
            //Unit Type Modifiers decrease 25%
            case "offense":
                return 0.75f;
                break;
            case "defense":
                return 0.75f;
                break;
            case "rounded":
                return 0.75f;
                break;
            case "support":
                return 0.75f;
                break;
            default:
                return 0.75f;
                break;
        }
    }

    /// <summary>
    /// Scales one stat up by pros and another down by cons, depending on the timeline; an unknown
    /// timeline changes nothing. Example, tribal with 1.5 and 0.75: mDefense 4 becomes 6 and
    /// defense 8 becomes 6. buffed is the same component as selected, so the unit passed in is
    /// changed in place, and updateStats("") runs in every case.
    /// </summary>
    public UnitController applyBuffs(UnitController selected, string timeline, float pros, float cons) {
        UnitController buffed = selected;
        switch(timeline){
            //Tribal
            case "tribal":
                buffed.mDefense *= pros;
                buffed.defense *= cons;
                break;
            //Medieval
            case "medieval":
                buffed.mAttack *= pros;
                buffed.attack *= cons;
                break;
            //Modern
            case "modern":
                buffed.defense *= pros;
                buffed.mAttack *= cons;
                break;
            //Future
            case "future":
                buffed.attack *= pros;
                buffed.mDefense *= cons;
                break;
            default:
                break;
        }
        buffed.updateStats("");
        return buffed;
    }

    /// <summary>
    /// Divides by the same factors, so it undoes applyBuffs when given the same timeline, pros and
    /// cons: 6 / 1.5 = 4 and 6 / 0.75 = 8. Repeated float multiply and divide can leave small
    /// rounding differences.
    /// </summary>
    public UnitController removeBuffs(UnitController selected, string timeline, float pros, float cons) {
        UnitController buffed = selected;
        switch(timeline){
            //Tribal
            case "tribal":
                buffed.mDefense /= pros;
                buffed.defense /= cons;
                break;
            //Medieval
            case "medieval":
                buffed.mAttack /= pros;
                buffed.attack /= cons;
                break;
            //Modern
            case "modern":
                buffed.defense /= pros;
                buffed.mAttack /= cons;
                break;
            //Future
            case "future":
                buffed.attack /= pros;
                buffed.mDefense /= cons;
                break;
            default:
                break;
        }
        buffed.updateStats("");
        return buffed;
    }

    /// <summary>
    /// Runs a chain on enemiesAval[selectedEnemy]. The boosts of the first two members apply to
    /// every member while it strikes and are removed straight after. Then only the lead can be
    /// countered; it pays 2 MP and is logged. syncAllies must hold at least two units, and
    /// checkSync enables Execute only at three.
    /// </summary>
    public void SyncGo() {
        UnitController enemy = enemiesAval[selectedEnemy].GetComponent<UnitController>();
        // syncAllies[0] is the lead and syncAllies[1] is the first partner still in the list;
        // their type and timeline decide both boosts.
        UnitController ally = syncAllies[0].GetComponent<UnitController>();
        float pros1 = getPros(ally.type);
        float cons1 = getCons(ally.type);
        string timeline1 = ally.timeline;
        ally = syncAllies[1].GetComponent<UnitController>();
        float pros2 = getPros(ally.type);
        float cons2 = getCons(ally.type);
        string timeline2 = ally.timeline;
        TileMap map_script = map.GetComponent<TileMap>();
        // The enemy's tile bonus and elevation are read once; each member's are read inside the
        // loop.
        float tile_enemy = map_script.getDefenseBoost(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);
        float elv_enemy = map_script.getElevation(enemiesAval[selectedEnemy].transform.position.x, enemiesAval[selectedEnemy].transform.position.y);

        float tile_ally;
        float elv_ally;
        GameObject player = cc.getSelected();
        string s1 = "";
        string s2 = "";
        // Members strike in list order, and the enemy's HP is not checked between hits, so later
        // members still strike after it reaches zero. Each hit uses the member's own elevation
        // while both boosts are applied.
        foreach (GameObject member in syncAllies) {
            ally = member.GetComponent<UnitController>();
            ally = applyBuffs(ally, timeline1, pros1, cons1);
            ally = applyBuffs(ally, timeline2, pros2, cons2);
            tile_ally = map_script.getDefenseBoost(member.transform.position.x, member.transform.position.y);
            elv_ally = map_script.getElevation(member.transform.position.x, member.transform.position.y);
            float defense;
            if (ally.dmgTag == "magical"){
                defense = enemy.mDefense;
            }else{
                defense = enemy.defense;
            }
            enemy.currentHP -= Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_ally - elv_enemy) / 10) - defense - tile_enemy)));
            // With two members dealing 5 and 7, s1 becomes "-5\n-7\n", shown as one label on the
            // enemy.
            s1 += "-" + (Mathf.Max(0, (Mathf.Round(ally.damage * ((10 + elv_ally - elv_enemy) / 10) - defense - tile_enemy)))).ToString() + "\n";
            ally.attackAnimation(enemy.gameObject.transform.position);
            enemiesAval[selectedEnemy].transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>().value = enemy.currentHP;
            member.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>().value = ally.currentHP;
            ally = removeBuffs(ally, timeline1, pros1, cons1);
            ally = removeBuffs(ally, timeline2, pros2, cons2);
            // Each member, the lead included, spends one action. Only when the lead is greyed is
            // the cursor's interactable also cleared.
            ally.hasActed -= 1;
            if (ally.hasMoved<=0 && ally.hasActed <=0 && ally == player.GetComponent<UnitController>()){
                member.GetComponent<SpriteRenderer>().color = Color.grey;
                member.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
                cc.cleanInteractable();
            }else if(ally.hasMoved <=0 && ally.hasActed <=0){
                member.GetComponent<SpriteRenderer>().color = Color.grey;
                member.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
            }else{
                member.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
            }
            // One Chain line is logged per member inside the loop.
            int turn = GetComponent<GameController>().currentTurn;
            string unit = member.name;
            StreamWriter sw = new StreamWriter("Results/to_deliver.txt", true);
            sw.WriteLine(unit + " on Turn " + turn + ": Chain");
            sw.Close();
        }
        // The enemy's HP display is refreshed once, after all hits.
        enemy.updateHPMP();
        // Only the lead can be countered, and it uses its unboosted defence because the boosts
        // were already removed.
        ally = player.GetComponent<UnitController>();
        tile_ally = map_script.getDefenseBoost(player.transform.position.x, player.transform.position.y);
        elv_ally = map_script.getElevation(player.transform.position.x, player.transform.position.y);
        float defense1;
        if (enemy.dmgTag == "magical"){
            defense1 = ally.mDefense;
        }else{
            defense1 = ally.defense;
        }
        
        // Example: lead at (0,0) and enemy at (2,1) give a distance of about 2.24, which rounds to
        // 2, so an enemy with range 2 strikes back.
        float distance = Mathf.Round(Vector3.Distance(player.transform.position, enemiesAval[selectedEnemy].transform.position));
        if (enemy.currentHP > 0 && distance <= enemy.range) {
            ally.currentHP -= Mathf.Max(0, (Mathf.Round(enemy.damage * ((10 + elv_enemy - elv_ally) / 10) - defense1 - tile_ally)));
            s2 += "-" + (Mathf.Max(0, (Mathf.Round(enemy.damage * ((10 + elv_enemy - elv_ally) / 10) - defense1 - tile_ally)))).ToString() + "\n";
            enemy.attackAnimation(player.transform.position);
            ally.updateHPMP();
        }
        floatText.GetComponent<TextMesh>().color = enemiesAval[selectedEnemy].transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color;
        floatText.GetComponent<TextMesh>().text = s1;
        Instantiate(floatText, enemiesAval[selectedEnemy].transform.position, Quaternion.identity, enemiesAval[selectedEnemy].transform);
        floatText.GetComponent<TextMesh>().color = player.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color;
        floatText.GetComponent<TextMesh>().text = s2;
        Instantiate(floatText, player.transform.position, Quaternion.identity, player.transform);
        // Executing costs the lead another 2 MP, shown with its own label.
        player.GetComponent<UnitController>().currentMP -= 2;
        floatText.GetComponent<TextMesh>().color = player.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<Image>().color;
        floatText.GetComponent<TextMesh>().text = "-2";
        Instantiate(floatText, player.transform.position, Quaternion.identity, player.transform);
        player.GetComponent<UnitController>().updateHPMP();
        // The lead is logged a second time here, having already had a line as the first member of
        // syncAllies.
        int turn1 = GetComponent<GameController>().currentTurn;
        string unit1 = player.name;
        StreamWriter sw1 = new StreamWriter("Results/to_deliver.txt", true);
        sw1.WriteLine(unit1 + " on Turn " + turn1+ ": Chain");
        sw1.Close();

        // Cleanup closes the chain panel for the candidates, empties all three lists and returns
        // the cursor to the lead.
        pop.ChainDown(alliesAval);
        enemiesAval.Clear();
        alliesAval.Clear();
        syncAllies.Clear();
        cc.cleanSelected();
        selectedEnemy = 0;
        act = 0;
        pop.menuAct = false;
        cc.updateCursor(player.transform.position);
        // The tutorial's chain screen calls RevealFinish rather than RevealNext.
        if(GetComponent<GameController>().didactic && GetComponent<TutorialController>().tutorialScreen == 8){
            GetComponent<TutorialController>().RevealFinish();
        }
    }

    /// <summary>
    /// Toggles the first candidate in or out of the chain. While it is in, its outline and panel
    /// label are light blue; while out, they are black and dark blue-grey. Removing and re-adding
    /// moves a unit to the end of syncAllies, which changes whose timeline SyncGo uses second.
    /// </summary>
    public void SyncMember1() {
        if (syncAllies.Contains(alliesAval[0])) {
            syncAllies.Remove(alliesAval[0]);
            alliesAval[0].transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
            GameObject.Find("ChainUnit1").GetComponentInChildren<TextMeshProUGUI>().color = new Color(0.1945087f, 0.3610305f, 0.4433962f);
        } else {
            syncAllies.Add(alliesAval[0]);
            alliesAval[0].transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
            GameObject.Find("ChainUnit1").GetComponentInChildren<TextMeshProUGUI>().color = new Color(104f/255f, 197f/255f, 243f/255f);
        }
        checkSync();
    }

    /// <summary>
    /// Same toggle for the second candidate. alliesAval must hold at least two units for this
    /// button to work.
    /// </summary>
    public void SyncMember2() {
        if (syncAllies.Contains(alliesAval[1])) {
            syncAllies.Remove(alliesAval[1]);
            alliesAval[1].transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
            GameObject.Find("ChainUnit2").GetComponentInChildren<TextMeshProUGUI>().color = new Color(0.1945087f, 0.3610305f, 0.4433962f);
        } else {
            syncAllies.Add(alliesAval[1]);
            alliesAval[1].transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
            GameObject.Find("ChainUnit2").GetComponentInChildren<TextMeshProUGUI>().color = new Color(104f/255f, 197f/255f, 243f/255f);
        }
        checkSync();
    }

    /// <summary>
    /// Same toggle for the third candidate. alliesAval must hold at least three units for this
    /// button to work.
    /// </summary>
    public void SyncMember3() {
        if (syncAllies.Contains(alliesAval[2])) {
            syncAllies.Remove(alliesAval[2]);
            alliesAval[2].transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
            GameObject.Find("ChainUnit3").GetComponentInChildren<TextMeshProUGUI>().color = new Color(0.1945087f, 0.3610305f, 0.4433962f);
        } else {
            syncAllies.Add(alliesAval[2]);
            alliesAval[2].transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104f/255f, 197f/255f, 243f/255f);
            GameObject.Find("ChainUnit3").GetComponentInChildren<TextMeshProUGUI>().color = new Color(104f/255f, 197f/255f, 243f/255f);
        }
        checkSync();
    }

    /// <summary>
    /// The count includes the lead, so Execute needs the lead plus at least two partners. The lead
    /// and one partner give 2 and keep it disabled; a second partner gives 3 and enables it, with
    /// the ChainLead label's text colour.
    /// </summary>
    private void checkSync() {
        Button ExecuteButton = GameObject.Find("ExecuteButton").GetComponent<Button>();
        if (syncAllies.Count <= 2) {
            ExecuteButton.interactable = false;
            ExecuteButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        } else {
            ExecuteButton.interactable = true;
            ExecuteButton.GetComponentInChildren<TextMeshProUGUI>().color = GameObject.Find("ChainLead").GetComponentInChildren<TextMeshProUGUI>().color;
        }
    }

    //Aux Functions
    public void updateAct(int x) {
        // Sets the mode directly. A non-zero value starts the FixedUpdate delay only if act was 0
        // before.
        act = x;
    }

    public int getAct() {
        return act;
    }

    public void addEnemy(GameObject enemy) {
        // Appends to the current target list without checking for duplicates.
        enemiesAval.Add(enemy);
    }

    public void addAlly(GameObject ally) {
        alliesAval.Add(ally);
    }

    public GameObject getEnemy(int num) {
        // num must be below the number of targets.
        return enemiesAval[num];
    }

    /// <summary>
    /// getAllies and getEnemies return the live lists, not copies, so callers see and make changes.
    /// AssistSkill and case 6 replace these lists with new ones, after which a reference taken
    /// earlier no longer follows them.
    /// </summary>
    public List <GameObject> getAllies(){
        return alliesAval;
    }

    public List <GameObject> getEnemies(){
        return enemiesAval;
    }

    /// <summary>
    /// Collects every 2D collider that overlaps a circle of radius range around the unit, keeping
    /// objects whose tag matches and that are not the unit itself. The overlap uses collider
    /// shapes, so a wide collider can count even when its centre lies beyond range. Objects without
    /// a Collider2D are never found, and an object with two colliders is added twice.
    /// </summary>
    public List <GameObject> checkTarget(float range, GameObject selected, string tag) {
        List <GameObject> targets = new List <GameObject> ();
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(new Vector2(selected.transform.position.x, selected.transform.position.y), range);
        foreach (Collider2D hit in hitColliders) {
            GameObject target = hit.gameObject;
            if(target.tag == tag && target != selected) {
                targets.Add(target);
            }
        }
        return targets;
    }

    /// <summary>
    /// Lists the other units with actions left that share at least one Enemy target with the
    /// selected unit's range. The Contains check stops a unit from being added once per shared
    /// enemy.
    /// </summary>
    public List <GameObject> testSync(GameObject selected) {
        List<GameObject> targets = checkTarget(selected.GetComponent<UnitController>().range, selected, "Enemy");
        List<GameObject> allies = new List <GameObject>();
        GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
        foreach (GameObject unit in units) {
            if (unit != selected && unit.GetComponent<UnitController>().hasActed > 0) {
                List<GameObject> syncTargets = checkTarget(unit.GetComponent<UnitController>().range, unit, "Enemy");
                foreach (GameObject syncTarget in syncTargets) {
                    if (!allies.Contains(unit) && targets.Contains(syncTarget)) {
                        allies.Add(unit);
                    }
                }
            }
        }
        return allies;
    }

    /// <summary>
    /// Lists the units other than selected that still have an action and whose own range reaches
    /// target. Every Unit-tagged object runs a circle search, the selected one included, before the
    /// filter is applied.
    /// </summary>
    public List <GameObject> alliesToSync(GameObject selected, GameObject target){
        List <GameObject> allies = new List <GameObject>();
        GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
        foreach(GameObject unit in units){
            List <GameObject> enemies = checkTarget (unit.GetComponent<UnitController>().range, unit, "Enemy");
            if(unit != selected && unit.GetComponent<UnitController>().hasActed > 0 && enemies.Contains(target)){
                allies.Add(unit);
            }
        }
        return allies;
    }

}
