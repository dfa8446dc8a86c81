/*
 * Builds a battle's unit list. The first blueUnits units get faction 1 and the rest get faction 0.
 * Each unit's kind and cell are drawn at random within width by height, and two units may share a
 * cell.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Map
{
    public List<Unit> Units = new List<Unit>();

    public Map(int width, int height, int blueUnits, int orangeUnits)
    {
        for (int i = 0; i < blueUnits + orangeUnits; i++)
        {
            int faction = i < blueUnits ? 1 : 0;
            // Range excludes its upper bound, so blue picks kinds 0 to 3 and orange picks 0 to 2,
            // which means orange never gets the Rogue branch.
            int kind = UnityEngine.Random.Range(0, faction == 1 ? 4 : 3);
            int x = UnityEngine.Random.Range(0, width);
            int y = UnityEngine.Random.Range(0, height);
            if (kind == 0)
            {
                Units.Add(new MeleeUnit(x, y, faction, width, height));
            }
            else if (kind == 1)
            {
                Units.Add(new RangedUnit(x, y, faction, width, height));
            }
            else if (kind == 2)
            {
                Units.Add(new lich(x, y, faction, width, height));
            }
            else
            {
                Units.Add(new Rogue(x, y, faction, width, height));
            }
        }
    }
}
