/*
 * Opens the selected unit's item menu and later applies the chosen item; OpenInventory caches the
 * object and unit that UseItem then acts on, so it must run first.
 */
using UnityEngine;

public class Inventory
{
    private GameObject cursor;
    private PopUpSystem pop;
    private ActionController ac;
    private UnitController unit;
    private GameObject selected;
    public Inventory(GameObject cursor, PopUpSystem pop, ActionController ac)
    {
        this.cursor = cursor;
        this.pop = pop;
        this.ac = ac;
    }
    public void OpenInventory()
    {
        selected = cursor.GetComponent<CursorController>().getSelected();
        unit = selected.GetComponent<UnitController>();
        pop.PopDown();
        pop.InventoryUp(unit);
        ac.updateAct(3);
    }
    public void UseItem(int num)
    {
        // The item is activated and then removed by index, so later slots shift down by one.
        unit.itemSlots[num].Activate();
        unit.itemSlots.RemoveAt(num);
        unit.hasActed--;
        // A unit with no moves left is tinted dark red and its interactables cleared.
        if (unit.hasMoved <= 0)
        {
            cursor.GetComponent<CursorController>().cleanInteractable();
            selected.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0f, 0f, 1f);
        }
        unit = null;
        selected = null;
        pop.InventoryDown();
        pop.ItemDown(num);
        pop.menuAct = false;
        ac.updateAct(0);
    }
}
