using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameEngineTests
{
    private static readonly FieldInfo MapField = typeof(GameEngine).GetField("map", BindingFlags.Instance | BindingFlags.NonPublic);

    private static GameEngine Started(params Unit[] units)
    {
        Time.timeScale = 1;
        GameEngine engine = Player.BuildScene();
        engine.gameObject.SendMessage("Start");
        if (units.Length > 0)
        {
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
        Assert.Equal(40, units.Count);
        Assert.Equal(units.Count, children.Count);
        for (int i = 0; i < units.Count; i++)
        {
            Assert.Equal(units[i].Faction == 1 ? units[i].Symbol.ToLower() : units[i].Symbol, children[i].gameObject.name);
            Assert.Equal(units[i].XPos, children[i].position.x);
            Assert.Equal(units[i].YPos, children[i].position.y);
        }
    }

    [Fact]
    public void UpdateMakesAdjacentEnemiesFightAndDrawsASkeletonOnTheFallen()
    {
        MeleeUnit blue = new MeleeUnit(5, 5, 1, 20, 20) { Health = 20 };
        MeleeUnit orange = new MeleeUnit(6, 5, 0, 20, 20);
        GameEngine engine = Started(blue, orange);
        engine.gameObject.SendMessage("Update");
        Assert.Equal(80, orange.Health);
        Assert.True(blue.IsDead());
        Assert.Contains(Children(engine), c => c.gameObject.name == "x" && c.position.x == blue.XPos && c.position.y == blue.YPos);
    }

    [Fact]
    public void ClickOverAUnitShowsItsDetailsAndOverAnEmptyCellKeepsTheText()
    {
        RangedUnit ranged = new RangedUnit(3, 4, 1, 20, 20);
        GameEngine engine = Started(ranged);
        Input.mousePosition = new Vector3(3.3f, 3.8f, 0);
        engine.Click();
        Assert.Equal(ranged.ToString(), engine.Texts.text);
        Input.mousePosition = new Vector3(10, 10, 0);
        engine.Click();
        Assert.Equal(ranged.ToString(), engine.Texts.text);
    }

    [Fact]
    public void LoadBringsBackTheSavedUnits()
    {
        GameEngine engine = Started(new lich(2, 2, 1, 20, 20) { Health = 50 }, new Rogue(15, 15, 1, 20, 20));
        engine.save();
        MapField.SetValue(engine, new Map(20, 20, 0, 0));
        engine.stop();
        engine.load();
        List<Unit> units = ((Map)MapField.GetValue(engine)).Units;
        Assert.Equal(new[] { "lich 1 50 2 2", "Rogue 1 70 15 15" }, units.Select(u => $"{u.GetType().Name} {u.Faction} {u.Health} {u.XPos} {u.YPos}"));
        Assert.Equal(new[] { "a", "v" }, Children(engine).TakeLast(2).Select(c => c.gameObject.name));
    }

    [Fact]
    public void StopFreezesTheBattleAndStartResumesIt()
    {
        MeleeUnit blue = new MeleeUnit(5, 5, 1, 20, 20);
        MeleeUnit orange = new MeleeUnit(5, 6, 0, 20, 20);
        GameEngine engine = Started(blue, orange);
        engine.stop();
        engine.gameObject.SendMessage("Update");
        Assert.Equal((5, 5, 100, 5, 6, 100), (blue.XPos, blue.YPos, blue.Health, orange.XPos, orange.YPos, orange.Health));
        engine.start();
        engine.gameObject.SendMessage("Update");
        Assert.Equal(80, blue.Health);
    }
}
