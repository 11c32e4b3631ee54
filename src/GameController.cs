/*
 * Runs a turn-based battle: it alternates player and enemy phases, resolves enemy attacks and
 * counterattacks, counts down a turn limit, and shows a victory or defeat screen. Update watches
 * the numUnits and numEnemies counters and starts the enemyTurn or shiftToPlayer coroutine.
 * enemyTurn sets numEnemies back to zero when it finishes, which hands control back to the player.
 * shiftToPlayer reactivates every unit, ticks down timed buffs and spends one turn. Outside the
 * tutorial, attempts and clear times are appended to text files under Results, and Next or Retry
 * then loads the following scene or reloads this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using System.IO;

public class GameController : MonoBehaviour {

    public AudioClip victory;
    public AudioClip defeat;
    public bool playerTurn;
    public bool tutorialMap;
    /// <summary>
    /// Set on tutorial maps, where the turn counter shows "--", no turn limit applies, and no
    /// result files are written.
    /// </summary>
    public bool didactic;
    public GameObject floatText;
    public GameObject endScreen;
    public EventSystem eventSystem;
    [HideInInspector]
    public int numUnits;
    [HideInInspector]
    public int numEnemies;
    /// <summary>
    /// Once set, Update stops switching phases and FixedUpdate stops checking for an outcome, so
    /// the end screen is only set up once.
    /// </summary>
    private bool gameEnd = false;
    /// <summary>
    /// Turns left before defeat; shiftToPlayer lowers it by one each time a player phase begins.
    /// </summary>
    public int turns;
    [HideInInspector]
    public int currentTurn;

    // Start is called before the first frame update
    void Start() {
        currentTurn = 1;
        // On a tutorial map this count is overwritten with 1 below.
        numUnits = GameObject.FindGameObjectsWithTag("Unit").Length;
        if(!tutorialMap) {
            // A zero is put in front of the count, so 5 turns shows as "05".
            GameObject.Find("Turns").GetComponent<TextMeshProUGUI>().text = "0" + turns.ToString();
        }
        else {
            GameObject.Find("Turns").GetComponent<TextMeshProUGUI>().text = "--";
            numUnits = 1;
        }
        
        if(!tutorialMap) {
            // Every non-tutorial load of a level appends one "Try" line, so the file's line count
            // is the current attempt number; Next deletes the file so the next level starts again
            // at 1.
            StreamWriter tries = new StreamWriter("Results/tries.txt", true);
            tries.WriteLine("Try");
            tries.Close();

            string[] triesLen = File.ReadAllLines("Results/tries.txt");

            StreamWriter to_deliver = new StreamWriter("Results/to_deliver.txt", true);
            Scene currentScene = SceneManager.GetActiveScene();
            to_deliver.WriteLine(currentScene.name + ", Try " + triesLen.Length + ":");
            to_deliver.Close();
        }
    }

    // Update is called once per frame
    void Update() {
        // The player phase ends once numUnits reaches zero.
        if(playerTurn && !gameEnd) {
            if(numUnits == 0) {
                // numEnemies is set to the live enemy count here so the else branch cannot fire
                // again until enemyTurn resets it to zero.
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                numEnemies = enemies.Length;
                Debug.Log("Enemy turn!");
                GameObject.Find("PlayerEnemy").GetComponentInChildren<TextMeshProUGUI>().text = "Enemy Turn!";
                GameObject.Find("PlayerEnemy").GetComponent<Animator>().SetTrigger("Turn Shift");
                playerTurn = false;
                StartCoroutine(enemyTurn());
            }
        }
        else if(!gameEnd && numEnemies == 0) {
            GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
            numUnits = units.Length;
            Debug.Log("Player turn!");
            // The "Player Turn!" banner is skipped when turns is 1 or less, except on the tutorial
            // map.
            if(turns > 1 || tutorialMap) {
                GameObject.Find("PlayerEnemy").GetComponentInChildren<TextMeshProUGUI>().text = "Player Turn!";
                GameObject.Find("PlayerEnemy").GetComponent<Animator>().SetTrigger("Turn Shift");
            }
            playerTurn = true;
            StartCoroutine(shiftToPlayer());
        }
    }

    void FixedUpdate() {
        // Victory is checked before defeat and sets gameEnd, so if both hold in the same step,
        // only victory is shown.
        if(GameObject.FindGameObjectsWithTag("Enemy").Length == 0 && !gameEnd && !tutorialMap) {
            AudioSource audio = eventSystem.GetComponent<AudioSource>();
            audio.clip = victory;
            audio.loop = false;
            audio.Play();
            gameObject.GetComponent<PopUpSystem>().menuAct = true;
            // The end screen is activated before the GameObject.Find calls below because Find
            // returns only active objects.
            endScreen.SetActive(true);
            GameObject.Find("EndText").GetComponent<TextMeshProUGUI>().text = "Victory!";
            GameObject.Find("RetryButton").SetActive(false);
            // The button that stays visible is given selection, so keyboard or controller input
            // can use it at once.
            eventSystem.SetSelectedGameObject(GameObject.Find("NextButton"));
            gameEnd = true;
        }

        if(turns == 0 || GameObject.FindGameObjectsWithTag("Unit").Length == 0) {
            if(!gameEnd && !tutorialMap) {
                AudioSource audio = eventSystem.GetComponent<AudioSource>();
                audio.clip = defeat;
                audio.loop = false;
                audio.Play();
                gameObject.GetComponent<PopUpSystem>().menuAct = true;
                endScreen.SetActive(true);
                GameObject.Find("EndText").GetComponent<TextMeshProUGUI>().text = "Defeat...";
                GameObject.Find("NextButton").SetActive(false);
                eventSystem.SetSelectedGameObject(GameObject.Find("RetryButton"));
                gameEnd = true;
            }
        }
    }

    /// <summary>
    /// Undoes one expired buff by subtracting buffNum from the named stat and hiding that stat's
    /// two icons (attack uses 0 and 4, mAttack 1 and 5, defense 2 and 6, mDefense 3 and 7).
    /// Movement has no icons. An unrecognised buffType changes no stat, but updateStats is still
    /// called.
    /// </summary>
    private void removeBuffs(UnitController unit, string buffType, float buffNum) {
        switch (buffType) {
            case "attack": 
                unit.attack -= buffNum;
                unit.icons[0].SetActive(false);
                unit.icons[4].SetActive(false);
                break;
            case "mAttack": 
                unit.mAttack -= buffNum;
                unit.icons[1].SetActive(false);
                unit.icons[5].SetActive(false);
                break;
            case "defense": 
                unit.defense -= buffNum; 
                unit.icons[2].SetActive(false);
                unit.icons[6].SetActive(false);
                break;
            case "mDefense": 
                unit.mDefense -= buffNum; 
                unit.icons[3].SetActive(false); 
                unit.icons[7].SetActive(false);
                break;
            case "movement": unit.movement -= buffNum; break;
        }
        unit.updateStats("");
    }

    public void Next() {

        // The attempt count must be read before the file is deleted below.
        string[] triesLen = File.ReadAllLines("Results/tries.txt");

        StreamWriter to_deliver = new StreamWriter("Results/to_deliver.txt", true);
        to_deliver.WriteLine(Time.timeSinceLevelLoad);
        to_deliver.WriteLine("Tries: " + triesLen.Length);
        to_deliver.WriteLine(SceneManager.GetActiveScene().name + ", Complete!");
        to_deliver.Close();



        File.Delete("Results/tries.txt");


        // If this scene is the last one in the build settings, the title screen is loaded;
        // otherwise the scene at the next build index is.
        if(SceneManager.sceneCountInBuildSettings == SceneManager.GetActiveScene().buildIndex + 1) {
            GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("TitleScreen", -1);
        }
        else {
            GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("", SceneManager.GetActiveScene().buildIndex + 1);
        
        }
    }

    public void Retry() {
        // When pausePoint is 1, the pause menu is hidden before the reload starts.
        if(GameObject.Find("Cursor").GetComponent<CursorController>().pausePoint == 1) {
            GameObject.Find("PauseMenu").SetActive(false);
        }
        // Only the elapsed time is logged for a retry; the attempt itself is counted by the next
        // Start.
        StreamWriter to_deliver = new StreamWriter("Results/to_deliver.txt", true);
        to_deliver.WriteLine(Time.timeSinceLevelLoad);
        to_deliver.Close();
        GameObject.Find("TransitionScreen").GetComponent<TransitionLoader>().loadLevel("", SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator shiftToPlayer() {
        Debug.Log("Player time!");
        // The wait lets the turn banner play before the units are reset.
        yield return new WaitForSeconds(1.5f);
        GameObject[] inactiveUnits = GameObject.FindGameObjectsWithTag("Unit");
        GameObject cursor = GameObject.Find("Cursor");
        foreach(GameObject unit in inactiveUnits) {
            SpriteRenderer outline = unit.transform.Find("Outline").GetComponent<SpriteRenderer>();
            // The unit standing on the cursor's x and y gets a blue outline and becomes the
            // cursor's interactable; every other unit gets a black outline.
            if(cursor.transform.position.x == unit.transform.position.x && cursor.transform.position.y == unit.transform.position.y) {
                outline.color = new Color(104f/255f, 197f/255f, 243f/255f, 1f);
                cursor.GetComponent<CursorController>().setInteractable(unit);
            }
            else {
                outline.color = Color.black;
            }
            SpriteRenderer render = unit.GetComponent<SpriteRenderer>();
            render.color = Color.white;
            UnitController unitController = unit.GetComponent<UnitController>();
            unitController.previousPosition =  unit.transform.position;
            unitController.active = true;
            unitController.hasActed = 1;
            unitController.hasMoved = 1;
            // MP regenerates by 2 per turn and is capped at MP, so currentMP 5 of MP 6 becomes 6,
            // not 7.
            unitController.currentMP += 2;
            if(unitController.currentMP > unitController.MP) {
                unitController.currentMP = unitController.MP;
            }
            // boostNum holds two entries per boostStat entry: the buff amount at j-1 and the turns
            // left at j. Each pass lowers the turns left. When it reaches zero, the buff is
            // removed and both numbers and the name are deleted. i is then decremented without
            // moving j, because the next pair has shifted into the same slots. Example: stat
            // ["attack"] with nums [3, 1] drops to [3, 0], removeBuffs subtracts 3 attack, and all
            // three lists end up empty.
            if(unitController.boostStat.Count > 0) { 
                int j=1;
                for(int i=1; i<=unitController.boostStat.Count; i++) {
                    unitController.boostNum[j] -= 1;
                    if(unitController.boostNum[j] == 0) {                        
                        removeBuffs(unitController, unitController.boostStat[j-1], unitController.boostNum[j-1]);
                        unitController.boostNum.RemoveAt(j);
                        unitController.boostNum.RemoveAt(j-1);
                        unitController.boostStat.RemoveAt(j-1);
                        i -= 1;
                    }
                    else {
                        j+=2;
                    }
                }
            }
            unitController.updateHPMP();
            unitController.updateStats("");
        }
        // Enemies get their flags reset and their buffs ticked here too, but their MP and position
        // are not touched.
        foreach(GameObject unit in GameObject.FindGameObjectsWithTag("Enemy")) {
            UnitController unitController = unit.GetComponent<UnitController>();
            unitController.active = true;
            unitController.hasMoved = 1;
            unitController.hasActed = 1;
            if(unitController.boostStat.Count > 0) {
                int j=1;
                for(int i=1; i<=unitController.boostStat.Count; i++) {
                    unitController.boostNum[j] -= 1;
                    if(unitController.boostNum[j] == 0) {
                        removeBuffs(unitController, unitController.boostStat[j-1], unitController.boostNum[j-1]);
                        unitController.boostNum.RemoveAt(j);
                        unitController.boostNum.RemoveAt(j-1);
                        unitController.boostStat.RemoveAt(j-1);
                        i -= 1;
                    }
                    else {
                        j+=2;
                    }
                }
            }
            unitController.updateHPMP();
            unitController.updateStats("");
        }
        turns--;
        // Outside the tutorial the counter turns red when no turns remain; FixedUpdate treats
        // turns == 0 as defeat.
        if(!tutorialMap) {
            GameObject.Find("Turns").GetComponent<TextMeshProUGUI>().text = "0" + turns.ToString();
            if(turns == 0) {
                GameObject.Find("Turns").GetComponent<TextMeshProUGUI>().color = Color.red;
                GameObject.Find("TurnsText").GetComponent<TextMeshProUGUI>().color = Color.red;
            }
        }
        else {
            // On the tutorial map turns is pinned to 0, and FixedUpdate ignores it there because
            // tutorialMap is set.
            turns = 0;
        }
        currentTurn++;
    }

    /// <summary>
    /// Each enemy in turn attacks one player unit within its range, and the target strikes back if
    /// it survives and is within its own range. The enemies act one second apart, and numEnemies is
    /// cleared at the end so Update can hand control back to the player.
    /// </summary>
    IEnumerator enemyTurn() {
        yield return new WaitForSeconds(2);
        ActionController actionController = this.gameObject.GetComponent<ActionController>();
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach(GameObject enemy in enemies) {
            UnitController enemyController = enemy.GetComponent<UnitController>();
            List<GameObject> targets = actionController.checkTarget(enemyController.range, enemy, "Unit");
            if(targets.Count > 0) {
                // The target is the unit in range with the lowest defense of the kind the enemy's
                // dmgTag uses: magical damage compares mDefense, and anything else compares
                // defense. On a tie, the earliest unit in the list is kept.
                GameObject target = targets[0];
                foreach(GameObject go in targets) {
                    if(enemyController.dmgTag == "magical") {
                        if(go.GetComponent<UnitController>().mDefense < target.GetComponent<UnitController>().mDefense) {
                            target = go;
                        }
                    }
                    else {
                        if(go.GetComponent<UnitController>().defense < target.GetComponent<UnitController>().defense) {
                            target = go;
                        }
                    }
                }
                Debug.Log(target.name);
                UnitController targetController = target.GetComponent<UnitController>();
                TileMap tileMap = GameObject.Find("Map").GetComponent<TileMap>();
                float enemyDefenseBoost = tileMap.getDefenseBoost(enemy.transform.position.x, enemy.transform.position.y);
                float targetDefenseBoost = tileMap.getDefenseBoost(target.transform.position.x, target.transform.position.y);
                float enemyElevation = tileMap.getElevation(enemy.transform.position.x, enemy.transform.position.y);
                float targetElevation = tileMap.getElevation(target.transform.position.x, target.transform.position.y);
                string attackTextEnemy = "";
                string attackTextTarget = "";
                float distance = Mathf.Round(Vector3.Distance(enemy.transform.position, target.transform.position));
                float tarDefense;
                if(enemyController.dmgTag == "magical") {
                    tarDefense = targetController.mDefense;
                }
                else {
                    tarDefense = targetController.defense;
                }
                float eDefense;
                // The enemy's defense against the counterattack depends on the target's dmgTag,
                // not its own.
                if(targetController.dmgTag == "magical") {
                    eDefense = enemyController.mDefense;
                }
                else {
                    eDefense = enemyController.defense;
                }
                // Damage is damage × (10 + attacker elevation − defender elevation) / 10, minus
                // the matching defense and the defender's tile defense boost, then rounded and
                // never below 0. For example, damage 12 from 2 tiles higher against defense 5 and
                // boost 1 gives 12 × 1.2 − 5 − 1 = 8.4, which rounds to 8.
                targetController.currentHP -= Mathf.Max(0, Mathf.Round(enemyController.damage * ((10+enemyElevation-targetElevation)/10) - tarDefense - targetDefenseBoost));
                attackTextEnemy += "-" + Mathf.Max(0, Mathf.Round(enemyController.damage * ((10+enemyElevation-targetElevation)/10) - tarDefense - targetDefenseBoost)).ToString() + "\n";
                enemyController.attackAnimation(target.transform.position);
                targetController.updateHPMP();
                // The distance is the rounded straight-line distance between the two positions.
                if(distance <= targetController.range && targetController.currentHP > 0) {
                    enemyController.currentHP -= Mathf.Max(0, Mathf.Round(targetController.damage * ((10+targetElevation-enemyElevation)/10) - eDefense - enemyDefenseBoost));
                    attackTextTarget += "-" + Mathf.Max(0, Mathf.Round(targetController.damage * ((10+targetElevation-enemyElevation)/10) - eDefense - enemyDefenseBoost)).ToString() + "\n";
                    targetController.attackAnimation(enemy.transform.position);
                    enemyController.updateHPMP();
                }
                // The first grandchild of each unit is its HP slider, and the slider's first child
                // supplies the colour for the floating damage text.
                target.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>().value = targetController.currentHP;
                enemy.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Slider>().value = enemyController.currentHP;
                // The shared floatText template is given new text and colour before each
                // Instantiate, so each copy shows the numbers for the unit it is attached to. The
                // enemy's copy is empty when no counterattack happened.
                floatText.GetComponent<TextMesh>().color = target.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color;
                floatText.GetComponent<TextMesh>().text = attackTextEnemy;
                Instantiate(floatText, target.transform.position, Quaternion.identity, target.transform);
                floatText.GetComponent<TextMesh>().color = enemy.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color;
                floatText.GetComponent<TextMesh>().text = attackTextTarget;
                Instantiate(floatText, enemy.transform.position, Quaternion.identity, enemy.transform);
                yield return new WaitForSeconds(1);
            }  
        } 
        
        // The extra two-second pause is skipped only when this is the final turn and enemies are
        // still alive.
        if(turns-1 != 0 || GameObject.FindGameObjectsWithTag("Enemy").Length == 0) {
            yield return new WaitForSeconds(2);
        }
        numEnemies = 0;
    }
}
