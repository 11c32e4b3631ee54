/*
 * Serializable weapon stats; UnitController adds power to attack or mAttack for damage.
 */
using UnityEngine;

[System.Serializable]
public class Weapon
{
    public float power;
    public float hit;
    public float crit;
    public float avoid;
}
