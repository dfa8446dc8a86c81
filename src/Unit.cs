/*
 * Base for every unit kind. Name, attack, reach, maximum health and map size are fixed at
 * construction, while position and health change during play. It supplies the rules a turn needs:
 * living-enemy checks by Chebyshev distance, nearest enemy, the direction to step and a one-cell
 * move clamped to the map.
 */
using System;
using System.Collections.Generic;

[Serializable]
public abstract class Unit
{
    private readonly string name;
    private readonly int maxHealth;
    private readonly int attack;
    private readonly int attackRange;
    /// <summary>
    /// Width and height are used only to clamp Move.
    /// </summary>
    private readonly int mapWidth;
    private readonly int mapHeight;

    protected Unit(string name, string symbol, int health, int attack, int attackRange, int x, int y, int faction, int mapWidth, int mapHeight)
    {
        this.name = name;
        Symbol = symbol;
        Health = health;
        maxHealth = health;
        this.attack = attack;
        this.attackRange = attackRange;
        XPos = x;
        YPos = y;
        Faction = faction;
        this.mapWidth = mapWidth;
        this.mapHeight = mapHeight;
    }

    public int XPos { get; set; }
    public int YPos { get; set; }
    public int Health { get; set; }
    public int Faction { get; }
    public string Symbol { get; }

    public bool IsDead()
    {
        return Health <= 0;
    }

    private int DistanceTo(Unit other)
    {
        // Chebyshev distance, so a diagonal step counts as 1: (5,5) to (6,6) is 1, and (5,5) to
        // (5,8) is 3.
        return Math.Max(Math.Abs(other.XPos - XPos), Math.Abs(other.YPos - YPos));
    }

    public bool inRange(Unit other)
    {
        // The target must be alive and of another faction. A ranged unit at (5,8) reaches (5,5)
        // because distance 3 ≤ range 3.
        return !other.IsDead() && other.Faction != Faction && DistanceTo(other) <= attackRange;
    }

    public void Combat(Unit other)
    {
        // Range, faction and death are not checked here, and health may go below zero.
        other.Health -= attack;
    }

    public Unit Closest(List<Unit> units)
    {
        // Starting at this means the unit itself is returned when no living enemy exists. The
        // strict < keeps the first enemy found on a tie.
        Unit closest = this;
        foreach (Unit other in units)
        {
            if (!other.IsDead() && other.Faction != Faction && (closest == this || DistanceTo(other) < DistanceTo(closest)))
            {
                closest = other;
            }
        }
        return closest;
    }

    public Direction DirectionTo(Unit other)
    {
        int dx = other.XPos - XPos;
        int dy = other.YPos - YPos;
        // The larger gap picks the axis, and ties go to the vertical: from (5,5) to (6,9), dx 1
        // and dy 4 gives North. Equal positions give South.
        if (Math.Abs(dx) > Math.Abs(dy))
        {
            return dx > 0 ? Direction.East : Direction.West;
        }
        return dy > 0 ? Direction.North : Direction.South;
    }

    public void Move(Direction direction)
    {
        switch (direction)
        {
            case Direction.North:
                YPos++;
                break;
            case Direction.East:
                XPos++;
                break;
            case Direction.South:
                YPos--;
                break;
            case Direction.West:
                XPos--;
                break;
        }
        // The clamp applies after the step, so East from x 19 on a 20-wide map stays at 19.
        // Math.Clamp throws if the width or height is below 1.
        XPos = Math.Clamp(XPos, 0, mapWidth - 1);
        YPos = Math.Clamp(YPos, 0, mapHeight - 1);
    }

    public override string ToString()
    {
        // The tests expect a click on a unit to show exactly this string.
        return $"{name} (faction {Faction}) at ({XPos}, {YPos}): health {Health}/{maxHealth}, attack {attack}, range {attackRange}";
    }
}
