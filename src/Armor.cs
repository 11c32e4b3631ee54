/*
 * Serializable armor stats; UnitController adds defense and mDefense to the unit's own values.
 */
using UnityEngine;

[System.Serializable]
public class Armor
{
    public float defense;
    public float mDefense;
    public float avoid;
}
