/*
 * Ranged unit: 80 health, 15 attack, reach 3, symbol R.
 */
using System;

[Serializable]
public class RangedUnit : Unit
{
    public RangedUnit(int x, int y, int faction, int mapWidth, int mapHeight)
        : base("Ranged Unit", "R", 80, 15, 3, x, y, faction, mapWidth, mapHeight)
    {
    }
}
