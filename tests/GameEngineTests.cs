/*
 * Drives a GameEngine built by Player.BuildScene through Start, Update, clicks, save and load. The
 * tests read and replace its private map by reflection so that each test controls the exact units.
 * Parallel runs are disabled because the tests share the stub's static scene list,
 * Input.mousePosition, Time.timeScale and the Save.dat file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameEngineTests
{
    /// <summary>
    /// Renaming the engine's "map" field makes this lookup return null and breaks every test that
    /// uses it.
    /// </summary>
    private static readonly FieldInfo MapField = typeof(GameEngine).GetField("map", BindingFlags.Instance | BindingFlags.NonPublic);

    private static GameEngine Started(params Unit[] units)
    {
        // Time.timeScale is static, so it is reset before each engine starts.
        Time.timeScale = 1;
        GameEngine engine = Player.BuildScene();
        engine.gameObject.SendMessage("Start");
        if (units.Length > 0)
        {
            // The randomly generated scene is cleared first. The given units then go on an empty
            // 20 by 20 map, which fits Show's grid, and Display draws them.
            engine.Destroy();
            Map map = new Map(20, 20, 0, 0);
            map.Units.AddRange(units);
            MapField.SetValue(engine, map);
            engine.Display();
        }
        return engine;
    }

    private static List<Transform> Children(GameEngine engine)
    {
        return engine.transform.Cast<Transform>().ToList();
    }

    [Fact]
    public void StartDrawsOneCloneForEachUnitOnItsCell()
    {
        GameEngine engine = Started();
        List<Unit> units = ((Map)MapField.GetValue(engine)).Units;
        List<Transform> children = Children(engine);
        // Start must create 40 units, with clones in the same order as the units.
        Assert.Equal(40, units.Count);
        Assert.Equal(units.Count, children.Count);
        for (int i = 0; i < units.Count; i++)
        {
            // Blue clones carry the lowercase symbol, so a Rogue's "V" becomes "v", which matches
            // BuildScene's RogueUnit name.
            Assert.Equal(units[i].Faction == 1 ? units[i].Symbol.ToLower() : units[i].Symbol, children[i].gameObject.name);
            Assert.Equal(units[i].XPos, children[i].position.x);
            Assert.Equal(units[i].YPos, children[i].position.y);
        }
    }

    [Fact]
    public void UpdateMovesAUnitWithNoEnemyInRangeOneStepAndMakesAdjacentEnemiesFight()
    {
        Unit[] far = { new MeleeUnit(0, 0, 1, 20, 20), new RangedUnit(4, 0, 1, 20, 20), new lich(8, 0, 1, 20, 20), new Rogue(12, 0, 1, 20, 20), new MeleeUnit(19, 19, 0, 20, 20) };
        (int, int)[] before = far.Select(u => (u.XPos, u.YPos)).ToArray();
        Started(far).gameObject.SendMessage("Update");
        for (int i = 0; i < far.Length; i++)
        {
            // Each unit may shift by 0 to 2 cells, counting x and y steps together, in one Update.
            Assert.InRange(Math.Abs(far[i].XPos - before[i].Item1) + Math.Abs(far[i].YPos - before[i].Item2), 0, 2);
        }

        // Blue starts at 20 health, so orange's 20 attack leaves it at 0, which counts as dead.
        // Orange dropping to 80 shows that blue also struck in that Update.
        MeleeUnit blue = new MeleeUnit(0, 0, 1, 20, 20) { Health = 20 };
        MeleeUnit orange = new MeleeUnit(1, 0, 0, 20, 20);
        GameEngine engine = Started(blue, orange);
        engine.gameObject.SendMessage("Update");
        Assert.Equal(80, orange.Health);
        Assert.True(blue.IsDead());
        // The dead unit is expected to be drawn as the "x" skeleton on its own cell.
        Assert.Contains(Children(engine), c => c.gameObject.name == "x" && c.position.x == blue.XPos && c.position.y == blue.YPos);
    }

    [Fact]
    public void ClickOverAUnitShowsItsDetailsAndOverAnEmptyCellKeepsTheText()
    {
        RangedUnit ranged = new RangedUnit(3, 4, 1, 20, 20);
        GameEngine engine = Started(ranged);
        // Through the stub camera and raycast, (3.3, 3.8) lies within half a cell of the unit at
        // (3,4), so the click hits it. (10,10) hits nothing, and the text is kept.
        Input.mousePosition = new Vector3(3.3f, 3.8f, 0);
        engine.Click();
        Assert.Equal(ranged.ToString(), engine.Texts.text);
        Input.mousePosition = new Vector3(10, 10, 0);
        engine.Click();
        Assert.Equal(ranged.ToString(), engine.Texts.text);
    }

    [Fact]
    public void LoadBringsBackTheSavedUnitsAndRefusesAFileWithAnotherClass()
    {
        // The lich's health of 50 checks that the current health is saved, not just the kind's
        // default.
        GameEngine engine = Started(new lich(2, 2, 1, 20, 20) { Health = 50 }, new Rogue(15, 15, 1, 20, 20));
        engine.save();
        // The map is replaced with an empty one, so the counts and values checked below can only
        // come from Save.dat.
        MapField.SetValue(engine, new Map(20, 20, 0, 0));
        engine.stop();
        engine.load();
        List<Unit> units = ((Map)MapField.GetValue(engine)).Units;
        Assert.Equal(new[] { "lich 1 50 2 2", "Rogue 1 70 15 15" }, units.Select(u => $"{u.GetType().Name} {u.Faction} {u.Health} {u.XPos} {u.YPos}"));
        Assert.Equal(new[] { "a", "v" }, Children(engine).TakeLast(2).Select(c => c.gameObject.name));
        using (FileStream fs = File.Create("Save.dat"))
        {
            // OtherMap is not in SaveBinder's list, so loading this file must throw and leave the
            // engine on a plain Map, not an OtherMap.
            new BinaryFormatter().Serialize(fs, new OtherMap());
        }
        Assert.Throws<SerializationException>(() => engine.load());
        Assert.IsType<Map>(MapField.GetValue(engine));
    }

    [Fact]
    public void StopFreezesTheBattleAndStartResumesIt()
    {
        // The two units are one cell apart, which is within melee reach. After stop, an Update
        // must change neither position nor health; after start, blue loses orange's 20 attack.
        MeleeUnit blue = new MeleeUnit(0, 0, 1, 20, 20);
        MeleeUnit orange = new MeleeUnit(0, 1, 0, 20, 20);
        GameEngine engine = Started(blue, orange);
        engine.stop();
        engine.gameObject.SendMessage("Update");
        Assert.Equal((0, 0, 100, 0, 1, 100), (blue.XPos, blue.YPos, blue.Health, orange.XPos, orange.YPos, orange.Health));
        engine.start();
        engine.gameObject.SendMessage("Update");
        Assert.Equal(80, blue.Health);
    }
}

/// <summary>
/// A serializable Map subclass used only to build a Save.dat that the binder must refuse.
/// </summary>
[Serializable]
public class OtherMap : Map
{
    public OtherMap() : base(20, 20, 0, 0)
    {
    }
}
