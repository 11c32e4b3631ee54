/*
 * Heals the unit selected by the Cursor by 5 HP, capped at its maximum; a unit at 8 of 10 goes to
 * 13, then back to 10.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New HealthPack", menuName = "Item/HealthPack")]
public class HealthPack : Item
{
    public override void Activate()
    {
        GameObject curObject = GameObject.Find("Cursor").GetComponent<CursorController>().getSelected();
        UnitController unitStats = curObject.GetComponent<UnitController>();

        //Heals 5 HP
        unitStats.currentHP += 5;
        if (unitStats.currentHP > unitStats.HP) {
            unitStats.currentHP = unitStats.HP;
        }
        
    }
}
