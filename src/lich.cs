/*
 * Lich: 90 health, 25 attack, reach 3, symbol A.
 */
using System;

[Serializable]
public class lich : Unit
{
    public lich(int x, int y, int faction, int mapWidth, int mapHeight)
        : base("Lich", "A", 90, 25, 3, x, y, faction, mapWidth, mapHeight)
    {
    }
}
