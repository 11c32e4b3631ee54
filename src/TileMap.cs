/*
 * Keeps a grid of tile objects, tints the tiles a unit can reach green, and moves units onto
 * tinted tiles. checkMoveRange records tinted tiles in highlighted, move accepts a target only
 * while it is still tinted, and cancelMoveRange resets every recorded tile to white; the getters
 * read per-tile terrain values and give 0 off the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileMap : MonoBehaviour
{
    private GameObject[,] tileObjects;
    /// <summary>
    /// Baseline colour per tile, all white; move compares against it to spot a highlighted tile.
    /// </summary>
    private Color[,] tileColors;
    /// <summary>
    /// Every tile tinted by checkMoveRange, possibly more than once, for cancelMoveRange to reset.
    /// </summary>
    private List<GameObject> highlighted;
    public GameObject tt;
    public int mapSizeX;
    public int mapSizeY;

    private void Start()
    {
        tileObjects = new GameObject[mapSizeX, mapSizeY];
        tileColors = new Color[mapSizeX, mapSizeY];
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                // Tiles are found by name with the x and y digits joined, e.g. x = 2, y = 5 gives
                // Tile25.
                String name = "Tile" + x.ToString() + y.ToString();
                tileObjects[x, y] = GameObject.Find(name);
                tileColors[x, y] = Color.white;
            }
        }
        highlighted = new List<GameObject>();
    }

    /// <summary>
    /// The starting tile is tinted without paying its cost; each in-grid neighbour is then charged
    /// by checkMoveRangeAux.
    /// </summary>
    public void checkMoveRange(float x, float y, float move)
    {
        tileObjects[(int)x, (int)y].GetComponent<SpriteRenderer>().color = new Color(0f, 0.5f, 0f);
        highlighted.Add(tileObjects[(int)x, (int)y]);
        if (x + 1 < mapSizeX)
        {
            checkMoveRangeAux(x + 1, y, move); //right
        }
        if (x - 1 >= 0)
        {
            checkMoveRangeAux(x - 1, y, move); //left
        }
        if (y + 1 < mapSizeY)
        {
            checkMoveRangeAux(x, y + 1, move); //up
        }
        if (y - 1 >= 0)
        {
            checkMoveRangeAux(x, y - 1, move); //down
        }
    }

    public void checkMoveRangeAux(float x, float y, float move)
    {
        // Entering a tile spends its movementCost. The tile is tinted if the budget stays at 0 or
        // above, and spreads further only while above 0. Example with move 2: a cost-1 tile leaves
        // 1 and spreads, cost 2 leaves 0 and stops, cost 3 goes to -1 and stays untinted. No tile
        // is marked visited, so tiles can be reached along several paths.
        move -= tileObjects[(int)x, (int)y].GetComponent<TileType>().movementCost;
        if (move >= 0)
        {
            tileObjects[(int)x, (int)y].GetComponent<SpriteRenderer>().color = new Color(0f, 0.5f, 0f);
            highlighted.Add(tileObjects[(int)x, (int)y]);
            if (move > 0)
            {
                if (x + 1 < mapSizeX)
                {
                    checkMoveRangeAux(x + 1, y, move); //right
                }
                if (x - 1 >= 0)
                {
                    checkMoveRangeAux(x - 1, y, move); //left
                }
                if (y + 1 < mapSizeY)
                {
                    checkMoveRangeAux(x, y + 1, move); //up
                }
                if (y - 1 >= 0)
                {
                    checkMoveRangeAux(x, y - 1, move); //down
                }
            }
        }
    }

    public void cancelMoveRange()
    {
        foreach (GameObject h in highlighted) 
        {
            h.GetComponent<SpriteRenderer>().color = Color.white;
        }
        highlighted.Clear();
    }

    public void move(float x, float y, GameObject unit)
    {
        GameObject chosenTarget = tileObjects[(int)x, (int)y];
        UnitController u = unit.GetComponent<UnitController>();
        // The colour check must come before cancelMoveRange, which resets tiles to white and would
        // make every target fail.
        if (chosenTarget.GetComponent<SpriteRenderer>().color != tileColors[(int)x, (int)y])
        {
            cancelMoveRange();
            u.previousPosition = unit.transform.position;
            // The unit is placed at world (x, y), the same values used as grid indices.
            unit.transform.position = new Vector3(x, y, unit.transform.position.z);
            u.hasMoved -= 1;
        }
        else
        {
            cancelMoveRange();
        }
    }

    public float getDefenseBoost(float x, float y)
    {
        // Off-grid coordinates give 0; in-range floats are truncated to an index.
        if (x >= mapSizeX || x < 0 || y >= mapSizeY || y < 0)
        {
            return 0;
        }
        return tileObjects[(int)x, (int)y].GetComponent<TileType>().defenses;
    }

    public float getElevation(float x, float y)
    {
        if (x >= mapSizeX || x < 0 || y >= mapSizeY || y < 0)
        {
            return 0;
        }
        return tileObjects[(int)x, (int)y].GetComponent<TileType>().elevation;
    }

    public float getMoveCost(float x, float y)
    {
        if (x >= mapSizeX || x < 0 || y >= mapSizeY || y < 0)
        {
            return 0;
        }
        return tileObjects[(int)x, (int)y].GetComponent<TileType>().movementCost;
    }
}
