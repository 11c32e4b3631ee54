/*
 * Starts movement for the selected unit: the TileMap marks tiles within its movement value, the
 * menu closes and act becomes 1.
 */
using UnityEngine;

public class Move
{
    private GameObject map;
    private GameObject cursor;
    private PopUpSystem pop;
    private ActionController ac;
    public Move(GameObject map, GameObject cursor, PopUpSystem pop, ActionController ac)
    {
        this.map = map;
        this.cursor = cursor;
        this.pop = pop;
        this.ac = ac;
    }
    public void MoveAction()
    {
        GameObject selected = cursor.GetComponent<CursorController>().getSelected();
        UnitController unit = selected.GetComponent<UnitController>();
        // With no moves left it returns with the menu still open and act unchanged.
        if (unit.hasMoved <= 0)
        {
            return;
        }
        float range = unit.movement;
        map.GetComponent<TileMap>().checkMoveRange(selected.transform.position.x, selected.transform.position.y, range);
        pop.PopDown();
        pop.menuAct = false;
        ac.updateAct(1);
    }
}
