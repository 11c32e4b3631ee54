/*
 * Runs the team-picking phase before combat: the player moves up to four units onto highlighted
 * start tiles, can swap or undo them, then starts the fight. The cursor's Update calls Select each
 * frame while its selectMode is true, and the picks go into chosenAllies. Once four are chosen,
 * Update shows the start button, which leads to StartCombat. StartCombat destroys unchosen units,
 * appends the roster to a results file and disables this component. ResetPick undoes all of that
 * by respawning every prefab and turning selectMode back on.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class CharacterSelection : MonoBehaviour
{
    /// <summary>
    /// Each start tile's object name is built as "Tile" plus x plus y, so a position of (3, 1, 0)
    /// finds "Tile31".
    /// </summary>
    public Vector3[] startPos;

    /// <summary>
    /// Holds the chosen unit marked by the first of two "z" presses. A second "z" press on a chosen
    /// unit swaps their positions, and "x" cancels the mark.
    /// </summary>
    [HideInInspector]
    public GameObject swapSelect;

    /// <summary>
    /// Units are kept in pick order, so "x" in Select always removes the most recently added unit
    /// first.
    /// </summary>
    [HideInInspector]
    public List<GameObject> chosenAllies;
    
    public GameObject cursor;
    public GameObject startBtn;
    public GameObject pickUnit;

    
    public GameObject[] prefabs;

    private CursorController cc;

	public EventSystem eventSystem;

    // Start is called before the first frame update
    void Start()
    {
        chosenAllies = new List<GameObject>();
        cc = cursor.GetComponent<CursorController>();

        // Tutorial maps skip picking entirely and start combat with the one unit named "Nick".
        if (GetComponentInParent<GameController>().tutorialMap)
        {
            chosenAllies.Add(GameObject.Find("Nick"));
            StartCombat();
        }
        else
        {
            foreach (Vector3 pos in startPos)
                GameObject.Find("Tile" + pos.x.ToString() + pos.y.ToString()).GetComponent<SpriteRenderer>().color = new Color(0, 0.5f, 0);
        }
    }

    void Update()
    {
        // While this component is enabled, the start button is re-selected every frame for as long
        // as exactly four units are chosen.
        if (chosenAllies.Count == 4)
        {
            startBtn.SetActive(true);
			eventSystem.SetSelectedGameObject(startBtn);
        } 
        else
        {
            startBtn.SetActive(false);
        }
    }

    public void ResetPick()
    {
        // The pending "Start Combat" trigger is cleared first so the animator does not replay it
        // after "Reset".
        GameObject.Find("PlayerEnemy").GetComponent<Animator>().ResetTrigger("Start Combat");
        GameObject.Find("PlayerEnemy").GetComponent<Animator>().SetTrigger("Reset");

        cc.selectMode = true;

        cc.updateCursor(new Vector3(5.0f, 1.0f, 0.0f));

        pickUnit.SetActive(true);

        chosenAllies.Clear();        
        GameObject.Find("TeamSelect").GetComponent<TextMeshProUGUI>().text = "Select your Team: " + chosenAllies.Count.ToString() + "/4";
        // StartCombat disables this component, so it is re-enabled here for Update to manage the
        // start button again.
        enabled = true;

        swapSelect = null;
 
        foreach(GameObject unit in GameObject.FindGameObjectsWithTag("Unit"))
            Destroy(unit);
        
        // Each clone gets its prefab's plain name, so later lookups by name and the roster line
        // use that name instead of a "(Clone)" suffix.
        foreach(GameObject unit in prefabs)
            Instantiate(unit).name = unit.name;


        foreach (Vector3 pos in startPos)
            GameObject.Find("Tile" + pos.x.ToString() + pos.y.ToString()).GetComponent<SpriteRenderer>().color = new Color(0, 0.5f, 0);
        
    }

    public void StartCombat()
    {
        foreach (Vector3 pos in startPos)
            GameObject.Find("Tile" + pos.x.ToString() + pos.y.ToString()).GetComponent<SpriteRenderer>().color = Color.white;

        cc.selectMode = false;

        pickUnit.SetActive(false);

        cc.updateCursor(new Vector3(2.0f, 1.0f, 0.0f)); //Assuming default

        // Opened in append mode, so each combat start adds one line to the file.
        StreamWriter results = new StreamWriter("Results/to_deliver.txt", true);
        GameObject[] unitList = GameObject.FindGameObjectsWithTag("Unit");
        string units = "Units: ";

        // Only "Unit"-tagged objects are scanned. Unchosen units are removed, and on non-tutorial
        // maps each chosen name is added followed by ", ".
        foreach (GameObject unit in unitList)
        {
            if (!chosenAllies.Contains(unit))
                Destroy(unit);
            else if(!gameObject.GetComponent<GameController>().tutorialMap)
                units = units + unit.name + ", ";
        }

        GetComponent<GameController>().numUnits = chosenAllies.Count;

        // Stops Update from toggling the start button during combat.
        enabled = false;

        swapSelect = null;


        if (gameObject.GetComponent<GameController>().didactic && gameObject.GetComponent<TutorialController>().tutorialScreen == 1)
            gameObject.GetComponent<TutorialController>().RevealNext();

        // Removes the two characters of the last ", ". With only "Units: " on tutorial maps, this
        // writes "Units".
        results.WriteLine(units.Substring(0, units.Length - 2));

        results.Close();


        GameObject.Find("PlayerEnemy").GetComponentInChildren<TextMeshProUGUI>().text = "Player Turn!";
        GameObject.Find("PlayerEnemy").GetComponent<Animator>().ResetTrigger("Reset");
        // "Reset" is cleared first so that a pending one from ResetPick cannot fire after "Start
        // Combat".
        GameObject.Find("PlayerEnemy").GetComponent<Animator>().SetTrigger("Start Combat");
    }


    public void Select()
    {   
        GameObject interactable = cc.getInteractable();
        
        if (Input.GetKeyDown("z"))
        {
            // New picks need an empty slot, and enemies can never be picked. Clicking an already
            // chosen unit goes to the swap branch instead.
            if (interactable != null && !chosenAllies.Contains(interactable) && chosenAllies.Count < 4 && interactable.tag != "Enemy")
            {
                // Send to first start pos without teammate there
                interactable.GetComponent<UnitController>().previousPosition = interactable.transform.position;

                // Each start slot starts with count 4, and count drops once for every ally already
                // standing there. An unchanged 4 means the slot is free, and setting i to 3 ends
                // the loop. With allies on slots 0 and 1, slots 0 and 1 both drop to 3, so the
                // unit goes to slot 2.
                int count = 4;
                for (int i = 0; i < 4; i++)
                {
                    foreach (GameObject unit in chosenAllies)
                    {
                        if (unit.transform.position == startPos[i])
                            count--;
                    }
                    if (count == 4)
                    {
                        interactable.transform.position = startPos[i];
                        i = 3; // end loop
                    }
                    else
                        count = 4;
                }
                
                chosenAllies.Add(interactable);
                GameObject.Find("TeamSelect").GetComponent<TextMeshProUGUI>().text = "Select your Team: " + chosenAllies.Count.ToString() + "/4";

            }
            else if (interactable != null && chosenAllies.Contains(interactable))
            {
                if(swapSelect == null)
                {
                    swapSelect = interactable;
                    interactable.transform.Find("Outline").GetComponent<SpriteRenderer>().color = new Color(104.0f/255.0f, 197.0f/255.0f, 243.0f/255.0f, 1.0f);
                }
                else
                {
                    // This is for swapping 2 units currently on a start tile. 1st part is temp storage for first unit pos
                    Vector3 temp = new Vector3(interactable.transform.position.x, interactable.transform.position.y, interactable.transform.position.z);
                    interactable.transform.position = new Vector3(swapSelect.transform.position.x, swapSelect.transform.position.y, swapSelect.transform.position.z);
                    swapSelect.transform.position = new Vector3(temp.x, temp.y, temp.z);

                    swapSelect = null;
                }
            }

        }
        else if (Input.GetKeyDown("x"))
        {
            if (swapSelect != null)
            {
                // The outline stays highlighted if the cursor is still over the marked unit.
                if (GameObject.Find("Cursor").transform.position != swapSelect.transform.position)
                    swapSelect.transform.Find("Outline").GetComponent<SpriteRenderer>().color = Color.black;
                swapSelect = null;
            }
            else if (chosenAllies.Count > 0)
            {
                // Undo sends the last pick back to the position recorded when it was chosen.
                chosenAllies[chosenAllies.Count-1].transform.position = chosenAllies[chosenAllies.Count-1].GetComponent<UnitController>().previousPosition;
                chosenAllies.RemoveAt(chosenAllies.Count-1);
                GameObject.Find("TeamSelect").GetComponent<TextMeshProUGUI>().text = "Select your Team: " + chosenAllies.Count.ToString() + "/4";
                
            }
        }
        else if (Input.GetKeyDown("c") && interactable != null)
        {
            cc.toggleStatus();
        }
    }
}
