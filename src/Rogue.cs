/*
 * Rogue: 70 health, 30 attack, reach 1, symbol V.
 */
using System;

[Serializable]
public class Rogue : Unit
{
    public Rogue(int x, int y, int faction, int mapWidth, int mapHeight)
        : base("Rogue", "V", 70, 30, 1, x, y, faction, mapWidth, mapHeight)
    {
    }
}
