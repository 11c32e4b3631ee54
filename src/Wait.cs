/*
 * Ends the selected unit's menu without acting: hides the popup, clears menuAct and sets act 4.
 */
using UnityEngine;

public class Wait
{
    private GameObject cursor;
    private PopUpSystem pop;
    private ActionController ac;
    public Wait(GameObject cursor, PopUpSystem pop, ActionController ac)
    {
        this.cursor = cursor;
        this.pop = pop;
        this.ac = ac;
    }
    public void WaitAction()
    {
        pop.PopDown();
        pop.menuAct = false;
        ac.updateAct(4);
    }
}
