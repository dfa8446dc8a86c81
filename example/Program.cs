/*
 * Runs the battle as a console loop. It builds the scene, sends Start and prints the board, then
 * reads one command per line until input ends or the line is "quit". After each command it sends
 * Update and prints the board again. A command or Update that throws is printed as the exception's
 * type and message, and the loop goes on.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// BuildScene assigns every unit object and the Text before Start is sent.
GameEngine engine = Player.BuildScene();
engine.gameObject.SendMessage("Start");
Console.WriteLine(Player.Show(engine));
string line;
while ((line = Console.ReadLine()) != null && line != "quit")
{
    // The command and the Update run in separate Run calls, so a failed command still lets the
    // frame update.
    Player.Run(() => Player.Press(engine, line));
    Player.Run(() => engine.gameObject.SendMessage("Update"));
    Console.WriteLine(Player.Show(engine));
}

public static class Player
{
    public static GameEngine BuildScene()
    {
        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        engine.blueMelee = new GameObject("m");
        engine.blueRange = new GameObject("r");
        engine.BlueLich = new GameObject("a");
        engine.orangeMelee = new GameObject("M");
        engine.orangeRange = new GameObject("R");
        engine.OrangeLich = new GameObject("A");
        engine.RogueUnit = new GameObject("v");
        engine.Skeleton = new GameObject("x");
        engine.Texts = new GameObject("Text").AddComponent<Text>();
        return engine;
    }

    public static void Press(GameEngine engine, string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line maps to "" and does nothing, but the Update after it still runs.
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "mouse":
                // A missing coordinate throws IndexOutOfRangeException and a non-number throws
                // FormatException; Run catches and prints both.
                Input.mousePosition = new Vector3(int.Parse(words[1]), int.Parse(words[2]), 0);
                break;
            case "save":
                engine.save();
                break;
            case "load":
                engine.load();
                break;
            case "stop":
                engine.stop();
                break;
            case "start":
                engine.start();
                break;
            default:
                // Run catches this and prints it, so a typo does not end the loop.
                throw new ArgumentException("unknown command: " + line);
        }
    }

    public static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // ReplaceLineEndings keeps a multi-line message on one console line.
            Console.WriteLine(e.GetType().Name + ": " + e.Message.ReplaceLineEndings(" "));
        }
    }

    public static string Show(GameEngine engine)
    {
        // The grid is indexed [y, x] and covers 0 to 19 on both axes; a child outside that range
        // throws IndexOutOfRangeException.
        string[,] cells = new string[20, 20];
        foreach (Transform child in engine.transform)
        {
            // The cast truncates, so x 3.7 lands in column 3. A later child on the same cell
            // overwrites an earlier one.
            cells[(int)child.position.y, (int)child.position.x] = child.gameObject.name;
        }
        StringBuilder board = new StringBuilder();
        // Rows are printed from y 19 down, so larger y (North) appears at the top.
        for (int y = 19; y >= 0; y--)
        {
            for (int x = 0; x < 20; x++)
            {
                board.Append(cells[y, x] ?? ".");
            }
            board.AppendLine();
        }
        // The Text's string follows the last row; a null text appends nothing.
        return board.Append(engine.Texts.text).ToString();
    }
}
