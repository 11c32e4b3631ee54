using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.IO;

//Controls game cursor movement and actions
public class CursorController : MonoBehaviour
{   
    // How fast cursor moves
    public float cursorSpeed;
    // Point that cursor is trying to move towards
    public Transform movePoint;

    public Vector3 mousePos;

    // prefab referances
    public GameObject map;
    public GameObject manager;
    public GameObject pauseMenu;

    // Used to track where to pause cursor
    [HideInInspector]
    public int pausePoint;

    // Stats screen
    public GameObject statusScreen;
    private bool statusOn;

    public bool selectMode = true;

    // EventSystem for menus
	private EventSystem eventSystem;

    //Controller scripts
    private ActionController ac;
    private PopUpSystem pop;

    private CharacterSelection cs;
    
    /// <summary>
    /// Cleared when the cursor leaves the object, so a null here means nothing is hovered now.
    /// </summary>
    private GameObject interactable; // non-null only if actively hovering on/in someone
    private GameObject selected; // Last unit you clicked on, used for various actions 
    private GameObject statuable; // Last hovered over unit, used for the status screen
    private int act;

    // Start is called before the first frame update
    void Start()
    {
        
        // The move point is unparented so moving the cursor toward it does not move the target
        // too.
        movePoint.parent = null;
		eventSystem = EventSystem.current;

        ac = manager.GetComponent<ActionController>();
        pop = manager.GetComponent<PopUpSystem>();
        cs = manager.GetComponent<CharacterSelection>();
    }

    // Update is called once per frame
    void Update()
    {
        // Opening the pause menu sets menuAct, which stops movement and the undo handling below
        // until the menu closes. It opens only while no unit is selected, so no unit menu or
        // action is pending.
        if (Input.GetKeyDown(KeyCode.Escape) && !pauseMenu.activeSelf && selected == null)
        {
            pauseMenu.SetActive(true);
            pop.menuAct = true;

            // End Turn is disabled during team selection because no turn is running yet.
            if (selectMode)
            {
                var endTurnBut = GameObject.Find("EndTurnButton");
                endTurnBut.GetComponent<Button>().interactable = false;
                endTurnBut.GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
            }
            else
            {
                var endTurnBut = GameObject.Find("EndTurnButton");
                endTurnBut.GetComponent<Button>().interactable = true;
                endTurnBut.GetComponentInChildren<TextMeshProUGUI>().color = new Color(104.0f/255.0f, 197.0f/255.0f, 243.0f/255.0f, 1.0f);
            }

            pausePoint = 1;
            eventSystem.SetSelectedGameObject(GameObject.Find("ResumeButton"));


        }

        if (!pop.menuAct)
        {
            if (Input.GetKeyDown("x") || Input.GetMouseButtonDown(1))
            {
                // Undoing a move only applies to a hovered, unselected unit that has not moved
                // back already and has acted, as these counters stand.
                if (interactable != null && selected == null && interactable.GetComponent<UnitController>().hasMoved <= 0 && interactable.GetComponent<UnitController>().hasActed > 0)
                {
                    
                    GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");

                    // The undo is refused when another unit now stands on the previous position,
                    // so two units never share a tile.
                    bool blockstart = false;
                    foreach(GameObject unit in units)
                    {
                        if(unit.transform.position == interactable.GetComponent<UnitController>().previousPosition && unit != interactable)
                        {
                            blockstart = true;
                        }
                    }
                    if(!blockstart)
                    {
                        // Raising hasMoved above zero blocks a second undo for the same unit this
                        // turn.
                        interactable.GetComponent<UnitController>().hasMoved = interactable.GetComponent<UnitController>().hasMoved + 1;
                        interactable.transform.position = interactable.GetComponent<UnitController>().previousPosition;
                    }
                }
            }

            CursorMovement();
        }


        if (statusOn && (Input.GetKeyDown("c") || Input.GetKeyDown("x")))
        {
            toggleStatus();        
        }
        else if (!statusOn)
        {
            act = ac.getAct();
            // No selection input is handled while an action is in progress or pending.
            if (act != 0 || ac.ready) return; 
            if (!selectMode)
                Select();
            else
                cs.Select();
        }
    }


    // Check if cursor can move, Move cursor transform, then update movepoint
    void CursorMovement()
    {
        transform.position = Vector3.MoveTowards(transform.position, movePoint.position, cursorSpeed * Time.deltaTime);
        
        // New input is read only once the cursor has reached its move point, so each press moves
        // exactly one tile.
        if (Vector3.Distance(transform.position, movePoint.position) == 0f)
        {
            if (Mathf.Abs(Input.GetAxisRaw("Horizontal")) == 1f)
            {

                movePoint.position += new Vector3(Input.GetAxisRaw("Horizontal"), 0.0f, 0.0f);

                if (!selectMode){
                    // The move point may go from -1 up to the map size on each axis, one tile
                    // beyond the grid on both sides.
                    if (movePoint.position.x > GameObject.Find("Map").GetComponent<TileMap>().mapSizeX)
                        movePoint.position = new Vector3(GameObject.Find("Map").GetComponent<TileMap>().mapSizeX, movePoint.position.y, movePoint.position.z);
                    else if (movePoint.position.x < -1f)
                        movePoint.position = new Vector3(-1f, movePoint.position.y, movePoint.position.z);
                }
                else
                {
                    if (movePoint.position.x > 12f) // 12 is current screen border for selection screen
                        movePoint.position = new Vector3(12, movePoint.position.y, movePoint.position.z);
                    else if (movePoint.position.x < -1f)
                        movePoint.position = new Vector3(-1f, movePoint.position.y, movePoint.position.z);
                }
                
            }
            if (Mathf.Abs(Input.GetAxisRaw("Vertical")) == 1f)
            {
                movePoint.position += new Vector3(0.0f, Input.GetAxisRaw("Vertical"), 0.0f);
                // Vertical limits use the map size even in select mode, where only the horizontal
                // limit is the fixed 12.
                if (movePoint.position.y > GameObject.Find("Map").GetComponent<TileMap>().mapSizeY)
                    movePoint.position = new Vector3(movePoint.position.x, GameObject.Find("Map").GetComponent<TileMap>().mapSizeY, movePoint.position.z);
                else if (movePoint.position.y < -1f)
                    movePoint.position = new Vector3(movePoint.position.x, -1f, movePoint.position.z);
            }
        }

        // Tile stats are read at the cursor's current position, which lags behind the move point
        // while it glides.
        float defenseBoost = map.GetComponent<TileMap>().getDefenseBoost(transform.position.x, transform.position.y);
        float elev = map.GetComponent<TileMap>().getElevation(transform.position.x, transform.position.y);
        float moveCost = map.GetComponent<TileMap>().getMoveCost(transform.position.x, transform.position.y);
        GameObject.Find("ElevText").GetComponent<TextMeshProUGUI>().text = elev.ToString();
        GameObject.Find("DefenseText").GetComponent<TextMeshProUGUI>().text = defenseBoost.ToString();
        GameObject.Find("MoveCostText").GetComponent<TextMeshProUGUI>().text = moveCost.ToString();
    }

    // Controls how the cursor responds to "z"(select) or "x"(back) if its hovering over a character
    void Select()
    {   
        //SELECT
        if (Input.GetKeyDown("z") && interactable != null && selected == null && !pop.menuAct)
        {
            // Only units of the side whose turn it is can be selected; the other side is ignored.
            if ((manager.GetComponent<GameController>().playerTurn && interactable.tag == "Enemy") ||
                (!manager.GetComponent<GameController>().playerTurn && interactable.tag == "Unit"))
                return;
            selected = interactable;
            GameObject.Find("GameManager").GetComponent<PopUpSystem>().PopUp(selected);

            //determine which menu panel to use
            pop.menuAct = true;
        }
        
        //DESELECT
        else if (Input.GetKeyDown("x") && selected != null)
        {

            // When a sync-attack window is up the main panel is already gone, so only the sync
            // window is closed.
            if (!pop.syncAct) // sync act window is up no need to walk down again
                manager.GetComponent<PopUpSystem>().PopDown();
            manager.GetComponent<PopUpSystem>().SyncDown(); // if a sync attack is up, pop it down or skip
            selected = null;
            pop.menuAct = false;

        }

        //STATS
        else if (Input.GetKeyDown("c"))
        {

            if (interactable != null || statuable != null) 
                if (selected == null) toggleStatus();
            
            }
            
	}

    //Handles interactables when they collide with the cursor 
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag != "Tile" && other.gameObject.tag != "Hitbox") // going over hit boxes or tiles should not turn on target outline
        {
            // Inactive units get a grey sprite and black outline and cannot be interacted with,
            // but stay available to the status screen through statuable.
            if (!other.gameObject.GetComponent<UnitController>().active)
            {
                other.gameObject.GetComponent<SpriteRenderer>().color = Color.grey; // only dims, UnitControler will disable sprit render component when units are dead
                other.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
                interactable = null; 
                statuable = other.gameObject;
            }
            else
            {
                //Enemy should be red, player units should be blue
                if (other.gameObject.tag == "Enemy")
                {
                    other.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.red; // cool red
                }
                else if (other.gameObject.tag == "Unit")
                {
                    other.transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104.0f/255.0f, 197.0f/255.0f, 243.0f/255.0f, 1.0f); //sky blue
                }
                interactable = other.gameObject;
                statuable = interactable;
            }
        }
    }

    //Handles interactables when they stop colliding with the cursor
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag != "Tile" && other.gameObject.tag != "Hitbox"){
            if (!other.gameObject.GetComponent<UnitController>().active)
            {
                other.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
                other.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
                if (interactable == other.gameObject)
                {
                    interactable = null; //This is the only way I could find to have extendedCollider not kill selection 
                    statuable = null;
                }
                return;
            }
            else if (cs.swapSelect != other.gameObject)
            {
                other.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
                if (interactable == other.gameObject)
                {
                    interactable = null; //This is the only way I could find to have extendedCollider not kill selection 
                    statuable = null;
                }
                return;
            }
            if (interactable == other.gameObject)
            {
                interactable = null; //This is the only way I could find to have extendedCollider not kill selection 
                statuable = null;
            }
        }
    

    }

    //Getters and Setters -----------------
    public void setInteractable(GameObject unit)
    {
        interactable = unit;
    }

    public GameObject getSelected()
    {
        return selected;
    }

    public GameObject getInteractable()
    {
        return interactable;
    }

    public void cleanInteractable()
    {
        interactable = null;
    }

    public void cleanSelected()
    {
        selected = null;
    }
    //-------------------------------------

    //Updates the cursor transform - used when character selection ends
    public void updateCursor(Vector3 pos)
    {
        movePoint.position = pos;

        // Speed is scaled by 100 so the cursor lands on the new point in a single frame.
        transform.position = Vector3.MoveTowards(transform.position, movePoint.position, cursorSpeed * Time.deltaTime * 100f);
    }


    //Toggles the status screen - opens/closes the screen with character info
    public void toggleStatus()
    {
        if (statusOn)
        {
            statusScreen.SetActive(false);
            pop.menuAct = false;
            statusOn = false;

            GameObject gm = GameObject.Find("GameManager");

            if (gm.GetComponent<GameController>().didactic && gm.GetComponent<TutorialController>().tutorialScreen == 2)
                gm.GetComponent<TutorialController>().RevealNext();
                
        }
        else
        {
            statusScreen.SetActive(true);

            pop.menuAct = true;
            statusOn = true;

            // The hovered unit wins; otherwise the last hovered inactive unit is shown, and
            // statuable must then be non-null.
            UnitController ch;

            if (interactable != null) { 
                ch = interactable.GetComponent<UnitController>();
                GameObject.Find("Sprite").GetComponent<RawImage>().texture = interactable.gameObject.GetComponent<SpriteRenderer>().sprite.texture;
            }
            else{ 
                ch = statuable.GetComponent<UnitController>();
                GameObject.Find("Sprite").GetComponent<RawImage>().texture = statuable.gameObject.GetComponent<SpriteRenderer>().sprite.texture;

            }

            GameObject textBox = GameObject.Find("Stats");
            textBox.GetComponent<TextMeshProUGUI>().text = "<u><b>Unit Stats:</b></u>" +
                                                    "\n\nHP: " + ch.currentHP.ToString() + "/" + ch.HP.ToString() +
                                                    "\nMP: " + ch.currentMP.ToString() + "/" + ch.MP.ToString() +
                                                    "\nMight: " + ch.attack.ToString() +
                                                    "\nMagic: " + ch.mAttack.ToString() +
                                                    "\nDefense: " + ch.defense.ToString() +
                                                    "\nResistance: " + ch.mDefense.ToString() +
                                                    "\nRange: " + ch.range.ToString() +
                                                    "\nMovement: " + ch.movement.ToString();

            textBox = GameObject.Find("Skills");
            textBox.GetComponent<TextMeshProUGUI>().text = "<u><b>Unit Details:</b></u>" +
                                                    "\n\nName: " + ch.gameObject.name +
                                                    "\nTimeline: " + ch.timeline +
                                                    "\nDamage Type: " + ch.dmgTag +
                                                    "\n";
            textBox.GetComponent<TextMeshProUGUI>().text += "\n<u><b>Unit Skills:</b></u>\n";

            // One block is appended per active skill, listing name, mana cost and description.
            foreach (Ability active in ch.actives)
            {
                textBox.GetComponent<TextMeshProUGUI>().text += "\nName: " + active.name + "\nMana Cost: " + active.manaCost +
                                                              "\nDescription: " + active.description + "\n";
            }

        }

    }

    // Exits the pause menu
    public void Resume()
    {
        pop.menuAct = false;
        pauseMenu.SetActive(false);
        pausePoint = 0;
    }
    
    // Ends the turn, and can be called from the pause menu.
    // Needs to reinitalize various aspects of the player units
    public void EndTurn()
    {
        
        // Only player units are reset; tagged enemies keep their counters.
        GameObject[] allUnits = GameObject.FindGameObjectsWithTag("Unit");

        foreach(GameObject unit in allUnits)
        {
            unit.GetComponent<UnitController>().hasActed = 0;
            unit.GetComponent<UnitController>().hasMoved = 0;
            unit.GetComponent<SpriteRenderer>().color = Color.grey;
            unit.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
    

            // The log is opened and closed once per unit, adding one "End Turn" line each with the
            // current turn number.
            StreamWriter results = new StreamWriter("Results/to_deliver.txt", true);

            results.WriteLine(unit.name + " on Turn " + GameObject.Find("GameManager").GetComponent<GameController>().currentTurn + ": End Turn");

            results.Close();
        }
        cleanSelected();
        cleanInteractable();
        pop.menuAct = false;
        pauseMenu.SetActive(false);
        pausePoint = 0;
    }
}
