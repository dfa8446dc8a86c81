/*
 * Melee unit: 100 health, 20 attack, reach 1, symbol M.
 */
using System;

[Serializable]
public class MeleeUnit : Unit
{
    public MeleeUnit(int x, int y, int faction, int mapWidth, int mapHeight)
        : base("Melee Unit", "M", 100, 20, 1, x, y, faction, mapWidth, mapHeight)
    {
    }
}
