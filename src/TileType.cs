/*
 * Terrain values per tile, read by TileMap: movement cost, defense, elevation.
 */
using UnityEngine;

public class TileType : MonoBehaviour
{
    public float movementCost;
    public float defenses;
    public float elevation;
}
