/*
 * Defines an ability asset whose Activate does nothing: no mana spent, no stats changed.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New Unwind", menuName = "Ability/Nick/Unwind")]
public class Unwind : Ability
{
    public override void Activate(GameObject selected, GameObject[] targets, String timeline = "")
    {

    }
}
