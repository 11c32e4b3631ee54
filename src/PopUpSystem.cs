/*
 * Drives a unit's command menus: an action menu, a sync menu, a chain list, and skill and item
 * lists, each opened by an Up method and reset by a matching Down method. Each Up method greys or
 * enables buttons from the unit's state (actions and moves left, MP, usable abilities, nearby
 * units) and parks the shared "Pointer" object beside the chosen button. Update then moves that
 * pointer with W/S or the arrow keys, skipping disabled buttons, in whichever of the action, sync
 * or chain menus has a cursor index above -1. Down methods undo position offsets by recomputing
 * them, so they need the same inputs as the matching Up call.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopUpSystem : MonoBehaviour
{
    public GameObject popUpMenu;
    public GameObject skillsMenu;
    [HideInInspector]
    public GameObject inventoryMenu;
    [HideInInspector]
    public GameObject itemMenu;
    public GameObject chainMenu;
    public GameObject syncMenu;
    public EventSystem eventSystem;
    /// <summary>
    /// Action-menu buttons, indexed 0 to 3; PopUp gates 1, 2 and 3 as skills, attack and wait and
    /// always leaves btns[0] enabled.
    /// </summary>
    public List<GameObject> btns;
    [HideInInspector]
    public bool menuAct = false;

    [HideInInspector]
    public bool itemAct = false;

    [HideInInspector]
    public bool syncAct = false;
    /// <summary>
    /// Unit whose inventory or skills are on screen; the Down methods null it, and InventoryDown
    /// needs it set.
    /// </summary>
    UnitController currentUnit;
    /// <summary>
    /// Cursor index into btns for the action menu, with -1 meaning closed. Update checks it before
    /// syncPoint and chainPoint, so sync and chain keys are ignored while this is above -1.
    /// </summary>
    private int point = -1;
    private int syncPoint = -1;
    /// <summary>
    /// Cursor index into chainUse; chainPointMax is the number of entries in chainUse.
    /// </summary>
    private int chainPoint = -1;
    private int chainPointMax = -1;
    private int pos;
    private int count;
    public List<GameObject> itemBtns;
    public List<GameObject> skillBtns;
    public List<GameObject> chainBtns;
    public List<GameObject> chainUse;
    public List<GameObject> syncBtns;

    private void Update()
    {
        if (point > -1)
        {
            GameObject p = GameObject.Find("Pointer");
            bool waitForInput = false;
            int start = point;
            if (Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow))
            {
                // Walks upward one index at a time, skipping disabled buttons. Example: from point
                // 0, with btns[1] disabled and btns[2] enabled, the cursor lands on 2; if 1, 2 and
                // 3 are all disabled, reaching 3 restores point to 0. At 3 nothing moves.
                while (!waitForInput)
                {
                    if (point + 1 <= 3)
                    {
                        point++;
                        if (btns[point].GetComponent<Button>().interactable)
                        {
                            // Only the pointer's y changes, lining it up with the chosen button.
                            p.transform.position = new Vector3(p.transform.position.x, btns[point].transform.position.y, p.transform.position.z);
                            waitForInput = true;
                        }
                        else if (point == 3)
                        {
                            point = start;
                            waitForInput = true;
                        }
                    }
                    else
                    {
                        waitForInput = true;
                    }
                }
                Debug.Log(point);
            }
            else if (Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow))
            {
                // Same walk downward, bounded by 0; hitting a disabled btns[0] restores the
                // starting index.
                while (!waitForInput)
                {
                    if (point - 1 >= 0)
                    {
                        point--;
                        if (btns[point].GetComponent<Button>().interactable)
                        {
                            p.transform.position = new Vector3(p.transform.position.x, btns[point].transform.position.y, p.transform.position.z);
                            waitForInput = true;
                        }
                        else if (point == 0)
                        {
                            point = start;
                            waitForInput = true;
                        }
                    }
                    else
                    {
                        waitForInput = true;
                    }
                }
                Debug.Log(point);
            }

        }
        else if (syncPoint > -1)
        {
            GameObject p = GameObject.Find("Pointer");
            bool waitForInput = false;
            int start = syncPoint;
            if (Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow))
            {
                while (!waitForInput)
                {
                    // The sync menu has three buttons, so the top index is 2.
                    if (syncPoint + 1 <= 2)
                    {
                        syncPoint++;
                        if (syncBtns[syncPoint].GetComponent<Button>().interactable)
                        {
                            p.transform.position = new Vector3(p.transform.position.x, syncBtns[syncPoint].transform.position.y, p.transform.position.z);
                            waitForInput = true;
                        }
                        else if (syncPoint == 2)
                        {
                            syncPoint = start;
                            waitForInput = true;
                        }
                    }
                    else
                    {
                        waitForInput = true;
                    }
                }
                Debug.Log(syncPoint);
            }
            else if (Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow))
            {
                while (!waitForInput)
                {
                    if (syncPoint - 1 >= 0)
                    {
                        syncPoint--;
                        if (syncBtns[syncPoint].GetComponent<Button>().interactable)
                        {
                            p.transform.position = new Vector3(p.transform.position.x, syncBtns[syncPoint].transform.position.y, p.transform.position.z);
                            waitForInput = true;
                        }
                        else if (syncPoint == 0)
                        {
                            syncPoint = start;
                            waitForInput = true;
                        }
                    }
                    else
                    {
                        waitForInput = true;
                    }
                }
                Debug.Log(syncPoint);
            }

        }
        else if (chainPoint > -1)
        {
            GameObject p = GameObject.Find("Pointer");
            bool waitForInput = false;
            int start = chainPoint;
            // In the chain list the keys run the other way: up lowers the index and down raises
            // it.
            if (Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow))
            {
                while (!waitForInput)
                {
                    if (chainPoint - 1 >= 0)
                    {
                        chainPoint--;
                        if (chainUse[chainPoint].GetComponent<Button>().interactable)
                        {
                            p.transform.position = new Vector3(p.transform.position.x, chainUse[chainPoint].transform.position.y, p.transform.position.z);
                            waitForInput = true;
                        }
                        else if (chainPoint == 0)
                        {
                            chainPoint = start;
                            waitForInput = true;
                        }
                    }
                    else
                    {
                        waitForInput = true;
                    }
                }
                Debug.Log(chainPoint);
            }
            else if (Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow))
            {
                while (!waitForInput)
                {
                    // Upper bound is chainPointMax - 1. Example: two allies give chainUse =
                    // [button 1, button 2, button 4] and chainPointMax 3; from index 1 the cursor
                    // reaches index 2, the greyed button 4, and since 2 + 1 == 3 it returns to 1,
                    // so keys never land on that entry.
                    if (chainPoint + 1 < chainPointMax)
                    {
                        chainPoint++;
                        if (chainUse[chainPoint].GetComponent<Button>().interactable)
                        {
                            p.transform.position = new Vector3(p.transform.position.x, chainUse[chainPoint].transform.position.y, p.transform.position.z);
                            waitForInput = true;
                        }
                        else if (chainPoint + 1 == chainPointMax)
                        {
                            chainPoint = start;
                            waitForInput = true;
                        }
                    }
                    else
                    {
                        waitForInput = true;
                    }
                }
                Debug.Log(chainPoint);
            }
        }

    }

    /// <summary>
    /// Opens the action menu for the selected unit. Buttons are checked in index order and each
    /// enabled one takes the selection, so the cursor ends on the highest enabled index; with 1 to
    /// 3 all disabled it stays on btns[0].
    /// </summary>
    public void PopUp(GameObject selected)
    {
        popUpMenu.SetActive(true);
        GameObject p = GameObject.Find("Pointer");
        UnitController unit = selected.GetComponent<UnitController>();
        // ActionController must sit on this same GameObject.
        ActionController actions = gameObject.GetComponent<ActionController>();
        btns[0].GetComponent<Button>().interactable = true;
        eventSystem.SetSelectedGameObject(btns[0]);
        p.transform.position = new Vector3(p.transform.position.x, btns[0].transform.position.y, p.transform.position.z);
        point = 0;
        //skills
        List<GameObject> allies;
        // Number of the unit's abilities whose Check passes right now.
        int actives = checkActive(unit);
        allies = actions.testSync(selected);
        // Skills are shut when the unit has no action left, or when it has no usable ability and
        // also lacks either the two sync partners a chain needs or 4 MP. && binds tighter than ||,
        // so this reads hasActed <= 0 || ((fewer than two allies || MP < 4) && no actives).
        if (unit.hasActed <= 0 || (allies.Count <= 1 || unit.currentMP < 4) && actives == 0)
        {
            btns[1].GetComponent<Button>().interactable = false;
            btns[1].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        }
        else
        {
            btns[1].GetComponent<Button>().interactable = true;
            eventSystem.SetSelectedGameObject(btns[1]);
            p.transform.position = new Vector3(p.transform.position.x, btns[1].transform.position.y, p.transform.position.z);
            point = 1;

        }

        //attack
        allies = actions.checkTarget(unit.range, selected, "Enemy");
        if (unit.hasActed <= 0 || allies.Count == 0)
        {
            btns[2].GetComponent<Button>().interactable = false;
            btns[2].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        }
        else
        {
            btns[2].GetComponent<Button>().interactable = true;
            eventSystem.SetSelectedGameObject(btns[2]);
            p.transform.position = new Vector3(p.transform.position.x, btns[2].transform.position.y, p.transform.position.z);
            point = 2;
        }

        //wait
        if (unit.hasMoved <= 0)
        {
            btns[3].GetComponent<Button>().interactable = false;
            btns[3].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        }
        else
        {
            btns[3].GetComponent<Button>().interactable = true;
            eventSystem.SetSelectedGameObject(btns[3]);
            p.transform.position = new Vector3(p.transform.position.x, btns[3].transform.position.y, p.transform.position.z);
            point = 3;
        }
    }

    public void PopDown()
    {
        foreach (GameObject btn in btns) {
            btn.GetComponent<Button>().interactable = true;
            btn.GetComponentInChildren<TextMeshProUGUI>().color = btns[0].GetComponentInChildren<TextMeshProUGUI>().color;
        }
        popUpMenu.SetActive(false);
        // Returning to -1 lets Update fall through to the sync and chain cursors.
        point = -1;
    }

    /// <summary>
    /// Opens the sync menu; as in PopUp, the last enabled button in index order takes the selection
    /// and syncPoint. With no button enabled, syncPoint keeps its old value, -1 after SyncDown, and
    /// the pointer stays where it was.
    /// </summary>
    public void SyncUp(GameObject selected)
    {
        syncMenu.SetActive(true);
        syncAct = true;
        GameObject p = GameObject.Find("Pointer");
        UnitController unit = selected.GetComponent<UnitController>();
        ActionController actions = gameObject.GetComponent<ActionController>();
        int actives = checkActive(unit);
        List<GameObject> allies = actions.testSync(selected);
        // Counts units next to the selected one that can still act.
        int allyCount = alliesInRange(selected);
        //sync
        if (allies.Count > 1 && unit.currentMP >= 4)
        {
            // Sync needs at least two partners from testSync and 4 MP, the same test PopUp uses
            // for its skills button.
            syncPoint = 0;
            syncBtns[0].GetComponent<Button>().interactable = true;
            eventSystem.SetSelectedGameObject(syncBtns[0]);
            p.transform.position = new Vector3(p.transform.position.x, syncBtns[0].transform.position.y, p.transform.position.z);
        }
        else
        {
            syncBtns[0].GetComponent<Button>().interactable = false;
            syncBtns[0].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        }

        //skills
        if (actives == 0 || allyCount == 0)
        {
            // Index 1 needs a usable ability and at least one adjacent unit that can still act.
            syncBtns[1].GetComponent<Button>().interactable = false;
            syncBtns[1].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;

        }
        else
        {
            syncPoint = 1;
            syncBtns[1].GetComponent<Button>().interactable = true;
            eventSystem.SetSelectedGameObject(syncBtns[1]);
            p.transform.position = new Vector3(p.transform.position.x, syncBtns[1].transform.position.y, p.transform.position.z);
        }

        //inventory
        if (actives == 0)
        {
            // Index 2 is gated by usable abilities alone.
            syncBtns[2].GetComponent<Button>().interactable = false;
            syncBtns[2].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
        }
        else
        {
            syncPoint = 2;
            syncBtns[2].GetComponent<Button>().interactable = true;
            eventSystem.SetSelectedGameObject(syncBtns[2]);
            p.transform.position = new Vector3(p.transform.position.x, syncBtns[2].transform.position.y, p.transform.position.z);
        }
    }


    public void SyncDown()
    {
        syncAct = false;
        foreach (GameObject btn in syncBtns) {
            btn.GetComponent<Button>().interactable = true;
            // Restores colour from btns[0], which PopUp never greys.
            btn.GetComponentInChildren<TextMeshProUGUI>(true).color = btns[0].GetComponentInChildren<TextMeshProUGUI>(true).color;
        }
        // With point also at -1, this lets Update reach the chain cursor.
        syncPoint = -1;
        syncMenu.SetActive(false);
    }

    /// <summary>
    /// Fills the item list from unit.itemSlots, hides buttons beyond the slot count, and keeps the
    /// unit so InventoryDown can undo the layout.
    /// </summary>
    public void InventoryUp(UnitController unit)
    {
        inventoryMenu.SetActive(true);
        currentUnit = unit;
        itemBtns[0].GetComponent<Button>().Select();
        for (int i = 0; i < itemBtns.Count; i++)
        {
            if (i >= unit.itemSlots.Count)
            {
                itemBtns[i].gameObject.SetActive(false);
            }
            else
            {
                // Each shown button rises by 25 * (actives.Count - i); with 3 actives, buttons 0,
                // 1 and 2 rise 75, 50 and 25. The offset counts abilities, not item slots, and
                // InventoryDown subtracts the same amount, so unit.actives must not change between
                // the two calls.
                itemBtns[i].transform.position = new Vector3(itemBtns[i].transform.position.x, itemBtns[i].transform.position.y + 25 * (unit.actives.Count - i), itemBtns[i].transform.position.z);
                itemBtns[i].GetComponentInChildren<TextMeshProUGUI>().text = unit.itemSlots[i].name;
                itemBtns[i].GetComponent<Button>().interactable = true;
            }
        }

    }

    public void InventoryDown()
    {
        // Must follow InventoryUp, because currentUnit is read here and is null otherwise.
        for (int i = 0; i < itemBtns.Count; i++)
        {
            // Only buttons InventoryUp shifted are shifted back; all are then reactivated and left
            // disabled until the next InventoryUp.
            if (i < currentUnit.itemSlots.Count)
            {
                itemBtns[i].transform.position = new Vector3(itemBtns[i].transform.position.x, itemBtns[i].transform.position.y - 25 * (currentUnit.actives.Count - i), itemBtns[i].transform.position.z);
            }
            itemBtns[i].gameObject.SetActive(true);
            itemBtns[i].GetComponent<Button>().interactable = false;
        }

        inventoryMenu.SetActive(false);

        currentUnit = null;
    }

    /// <summary>
    /// Shows the use panel for item row x and moves UseButton 100 right and 25 + 25 * (x + 1) up,
    /// so x = 0 gives 50 and x = 2 gives 100. ItemDown must get the same x to move it back.
    /// </summary>
    public void ItemUp(int x)
    {
        itemMenu.SetActive(true);
        // GameObject.Find returns only active objects; this lookup comes after itemMenu is
        // activated.
        GameObject use = GameObject.Find("UseButton");
        use.transform.position = new Vector3(use.transform.position.x + 100f, use.transform.position.y + 25 + 25 * (x + 1), use.transform.position.z);
        use.GetComponent<Button>().Select();
        itemAct = true;
    }

    public void ItemDown(int x)
    {
        // Looked up before itemMenu is deactivated, as GameObject.Find skips inactive objects.
        GameObject use = GameObject.Find("UseButton");
        use.transform.position = new Vector3(use.transform.position.x - 100f, use.transform.position.y - 25 - 25 * (x + 1), use.transform.position.z);
        itemMenu.SetActive(false);
        itemAct = false;
    }

    /// <summary>
    /// Lists the unit's active abilities, one button each, and hides the rest; a button is enabled
    /// only when its ability's Check passes for the unit.
    /// </summary>
    public void SkillsUp(UnitController unit)
    {
        syncAct = true;
        skillsMenu.SetActive(true);

        currentUnit = unit;
        bool once = false;
        for (int i = 0; i < skillBtns.Count; i++)
        {

            if (i >= unit.actives.Count)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            else
            {
                // The once flag gives the selection to the first listed ability only, whether or
                // not it is enabled.
                if (!once)
                {
                    skillBtns[i].GetComponent<Button>().Select();
                    once = true;
                }
                skillBtns[i].GetComponentInChildren<TextMeshProUGUI>().text = unit.actives[i].name;
                if (unit.actives[i].Check(unit))
                {
                    skillBtns[i].GetComponent<Button>().interactable = true;
                }
                else
                {
                    skillBtns[i].GetComponent<Button>().interactable = false;
                }
            }
        }

    }

    public void SkillsDown()
    {
        syncAct = false;
        // Every button comes back active but disabled, ready for the next SkillsUp.
        for (int i = 0; i < skillBtns.Count; i++)
        {
            skillBtns[i].gameObject.SetActive(true);
            skillBtns[i].GetComponent<Button>().interactable = false;
        }
        skillsMenu.SetActive(false);

        currentUnit = null;
    }

    /// <summary>
    /// Builds the chain list: chainBtns[0] shows the selected unit, buttons 1 to allies.Count show
    /// the allies as keyboard entries, chainBtns[4] is added greyed when not used for an ally, and
    /// any other button is hidden. chainUse gains each entry and is emptied only by ChainDown, so
    /// each ChainUp must be paired with it.
    /// </summary>
    public void ChainUp(List<GameObject> allies, GameObject selected)
    {
        chainMenu.SetActive(true);
        GameObject p = GameObject.Find("Pointer");
        chainPointMax = 0;
        for (int i = 0; i < chainBtns.Count; i++)
        {
            if (i == 0)
            {
                chainBtns[i].GetComponent<Button>().interactable = false;
                // Shown buttons shift 200 right and rise by 30 * (allies.Count + 1 - i); with two
                // allies, buttons 0, 1 and 2 rise 90, 60 and 30, putting the selected unit on top.
                chainBtns[i].transform.position = new Vector3(chainBtns[i].transform.position.x + 200, chainBtns[i].transform.position.y + 30 * (allies.Count + 1 - i), chainBtns[i].transform.position.z);
                chainBtns[i].GetComponentInChildren<TextMeshProUGUI>().text = selected.name;
            }
            else if (i <= allies.Count)
            {
                chainUse.Add(chainBtns[i]);
                chainBtns[i].GetComponent<Button>().interactable = true;
                chainBtns[i].GetComponentInChildren<TextMeshProUGUI>().text = allies[i - 1].name;
                chainBtns[i].GetComponentInChildren<TextMeshProUGUI>().color = new Color(0.1945087f, 0.3610305f, 0.4433962f, 1f);
                chainBtns[i].transform.position = new Vector3(chainBtns[i].transform.position.x + 200, chainBtns[i].transform.position.y + 30 * (allies.Count + 1 - i), chainBtns[i].transform.position.z);
                chainPointMax++;
                // The first ally gets the cursor: chainPoint 0 and the pointer at its height. With
                // no allies, chainPoint is left unchanged.
                if (i == 1) {
                    chainPoint = 0;
                    chainBtns[i].GetComponent<Button>().Select();
                    p.transform.position = new Vector3(p.transform.position.x, chainBtns[i].transform.position.y, p.transform.position.z);
                }
            }
            else if (i == 4)
            {
                // Button 4 only shifts sideways, keeping its height, and still counts toward
                // chainPointMax.
                chainPointMax++;
                chainUse.Add(chainBtns[i]);
                chainBtns[i].GetComponent<Button>().interactable = false;
                chainBtns[i].transform.position = new Vector3(chainBtns[i].transform.position.x + 200, chainBtns[i].transform.position.y, chainBtns[i].transform.position.z);
                chainBtns[i].GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
            }
            else
            {
                chainBtns[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes the chain list and undoes ChainUp's offsets by recomputing them, so it needs the same
    /// allies list. Every button ends active and disabled, chainUse is emptied, and chainPoint
    /// returns to -1.
    /// </summary>
    public void ChainDown(List<GameObject> allies)
    {
        for (int i = 0; i < chainBtns.Count; i++)
        {
            // Covers button 0 and the ally buttons, the ones ChainUp lifted.
            if (i < allies.Count + 1)
            {
                chainBtns[i].transform.position = new Vector3(chainBtns[i].transform.position.x - 200, chainBtns[i].transform.position.y - 30 * (allies.Count + 1 - i), chainBtns[i].transform.position.z);
            }
            if (i == 4)
            {
                chainBtns[i].transform.position = new Vector3(chainBtns[i].transform.position.x - 200, chainBtns[i].transform.position.y, chainBtns[i].transform.position.z);
            }
            else
            {
                chainBtns[i].transform.position = new Vector3(chainBtns[i].transform.position.x, chainBtns[i].transform.position.y, chainBtns[i].transform.position.z);
            }
            chainBtns[i].gameObject.SetActive(true);
            chainBtns[i].GetComponent<Button>().interactable = false;
            
        }
        chainUse.Clear();
        chainMenu.SetActive(false);
        chainPoint = -1;
    }

    /// <summary>
    /// Counts the unit's abilities whose Check passes; PopUp and SyncUp read zero as no usable
    /// ability.
    /// </summary>
    private int checkActive(UnitController unit)
    {
        int actives = 0;
        foreach (Ability a in unit.actives)
        {
            if (a.Check(unit))
            {
                actives++;
            }
        }
        return actives;
    }

    /// <summary>
    /// Counts every other object tagged Unit whose rounded distance to unit is at most 1 and that
    /// still has actions left. Rounding lets diagonal neighbours at about 1.41 count. Units are
    /// compared by name, so one sharing unit's name is skipped.
    /// </summary>
    private int alliesInRange(GameObject unit)
    {
        int counter = 0;
        GameObject[] allUnits;
        allUnits = GameObject.FindGameObjectsWithTag("Unit");
        foreach (GameObject u in allUnits)
        {
            if (unit.name != u.name && Mathf.Round(Vector3.Distance(unit.transform.position, u.transform.position)) <= 1 && u.GetComponent<UnitController>().hasActed > 0)
            {
                counter++;
            }
        }

        return counter;
    }
}
