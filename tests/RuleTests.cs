/*
 * Checks Unit and Map rules directly, with no engine or scene: which targets are in range, the
 * nearest enemy, step direction, moves clamped at the edges, and how map generation splits
 * factions and places units.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RuleTests
{
    [Fact]
    public void InRangeOnlyForLivingEnemiesWithinReach()
    {
        MeleeUnit melee = new MeleeUnit(5, 5, 1, 20, 20);
        RangedUnit ranged = new RangedUnit(5, 8, 1, 20, 20);
        // (6,6) is distance 1 from (5,5), within reach 1. The same cell fails for a friend or for
        // a unit at 0 health, and (5,7) at distance 2 is out of reach.
        Assert.True(melee.inRange(new Rogue(6, 6, 0, 20, 20)));
        Assert.False(melee.inRange(new Rogue(6, 6, 1, 20, 20)));
        Assert.False(melee.inRange(new Rogue(6, 6, 0, 20, 20) { Health = 0 }));
        Assert.False(melee.inRange(new lich(5, 7, 0, 20, 20)));
        Assert.True(ranged.inRange(new lich(5, 5, 0, 20, 20)));
    }

    [Fact]
    public void ClosestIsTheNearestLivingEnemyOrItselfWhenNoneIsLeft()
    {
        MeleeUnit melee = new MeleeUnit(0, 0, 1, 20, 20);
        MeleeUnit near = new MeleeUnit(3, 3, 0, 20, 20);
        // The (1,0) unit is a friend and the (0,1) unit is dead, so the enemy at distance 3 beats
        // the one at distance 9. Once near dies and the (9,0) unit is removed, no enemy is left
        // and melee returns itself.
        List<Unit> units = new List<Unit> { melee, new MeleeUnit(1, 0, 1, 20, 20), new MeleeUnit(0, 1, 0, 20, 20) { Health = 0 }, new MeleeUnit(9, 0, 0, 20, 20), near };
        Assert.Same(near, melee.Closest(units));
        near.Health = -5;
        units.RemoveAt(3);
        Assert.Same(melee, melee.Closest(units));
    }

    [Fact]
    public void DirectionToFollowsTheLargerGapWithNorthUp()
    {
        MeleeUnit melee = new MeleeUnit(5, 5, 1, 20, 20);
        Assert.Equal(Direction.North, melee.DirectionTo(new MeleeUnit(6, 9, 0, 20, 20)));
        Assert.Equal(Direction.South, melee.DirectionTo(new MeleeUnit(4, 1, 0, 20, 20)));
        Assert.Equal(Direction.East, melee.DirectionTo(new MeleeUnit(9, 6, 0, 20, 20)));
        Assert.Equal(Direction.West, melee.DirectionTo(new MeleeUnit(1, 4, 0, 20, 20)));
    }

    [Fact]
    public void MoveStaysOnTheBoard()
    {
        // On a 20 by 10 map, low cannot go below 0. High stays at x 19 and y 9 when moving East
        // and North, then West takes it to 18.
        MeleeUnit low = new MeleeUnit(0, 0, 1, 20, 10);
        low.Move(Direction.South);
        low.Move(Direction.West);
        MeleeUnit high = new MeleeUnit(19, 9, 1, 20, 10);
        high.Move(Direction.North);
        high.Move(Direction.East);
        high.Move(Direction.West);
        Assert.Equal((0, 0, 18, 9), (low.XPos, low.YPos, high.XPos, high.YPos));
    }

    [Fact]
    public void MapPlacesEachFactionsUnitsOnTheBoardWithNoOrangeRogue()
    {
        // Map generation with 30 blue and 50 orange units on an 8 by 5 board.
        List<Unit> units = new Map(8, 5, 30, 50).Units;
        Assert.Equal(30, units.Count(u => u.Faction == 1));
        Assert.Equal(50, units.Count(u => u.Faction == 0));
        Assert.DoesNotContain(units, u => u.Faction == 0 && u is Rogue);
        Assert.All(units, u => Assert.True(u.XPos >= 0 && u.XPos < 8 && u.YPos >= 0 && u.YPos < 5));
    }
}
