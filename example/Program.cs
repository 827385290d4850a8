/*
 * Runs the game from a text script. Main registers the scene builders, loads MainMenu and plays
 * one frame. It then hands each trimmed line of standard input to Run until input ends, a line
 * reads quit, or Host.quit is set. Run treats the first word as the command, and most commands act
 * and then play one more frame through Host.Step. Look prints the screen and keeps the buttons it
 * found, and later click numbers count into that list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameConsole = RENSARIO.Console.Console;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part of starting the game: loads MainMenu and plays frames, with the host's devices and
/// screen driven by lines of standard input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Filled only by Look. Until the first look it is empty, so every click prints nothing to
    /// click.
    /// </summary>
    private static List<Button> buttons = new List<Button>();

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Host.Step();
        string line;
        // Host.quit is checked before reading, so the loop ends without waiting for another line
        // once it is set.
        while (!Host.quit && (line = System.Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line.Trim());
        }
    }

    private static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var command = words.FirstOrDefault();
        // A missing word gives 0, and parsing uses the invariant culture, so decimals always take
        // a dot. For "press Steering 1 -1", Number(2) is 1 and Number(3) is -1. A word that is not
        // a number makes float.Parse throw, and nothing here catches it.
        float Number(int i) => words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : 0;
        switch (command)
        {
            case "wait":
                Host.Run(Number(1));
                break;
            case "press":
                // The second word must be a key of Scenes.Actions, such as Steering or
                // OpenConsole; a missing or unknown name throws.
                Host.Press(Scenes.Actions[words[1]], new Vector2(Number(2), Number(3)));
                Host.Step();
                break;
            case "release":
                Host.Release(Scenes.Actions[words[1]]);
                Host.Step();
                break;
            case "look":
                Look();
                break;
            case "click":
                // Numbers shown by Look start at 1, so "click 1" becomes index 0.
                var index = (int)Number(1) - 1;
                // The && stops before Host.Click when the index is out of range.
                System.Console.WriteLine(index >= 0 && index < buttons.Count && Host.Click(buttons[index]) ? "clicked " + buttons[index].name : "nothing to click");
                Host.Step();
                break;
            case "type":
                // Substring(4) drops the word type, since the trimmed line starts with it. The
                // rest goes to the game console unchanged, or empty when nothing follows.
                Host.Guard(() => GameConsole.Instance.ParseCommand(line.Substring(4).Trim()));
                Host.Step();
                break;
            // An empty line splits into no words, so FirstOrDefault gives null and nothing
            // happens.
            case null:
                break;
            default:
                System.Console.WriteLine("unknown line: " + line);
                break;
        }
    }

    /// <summary>
    /// Prints the screen: texts, sliders, numbered buttons and the live cars.
    /// </summary>
    private static void Look()
    {
        foreach (var text in Host.FindAll<TextMeshProUGUI>())
        {
            // Newlines become " | " so each text stays on one output line; a null text prints as
            // empty.
            System.Console.WriteLine($"text {text.name}: {text.text?.Trim().Replace("\n", " | ")}");
        }
        foreach (var slider in Host.FindAll<Slider>())
        {
            System.Console.WriteLine($"slider {slider.name}: {slider.value:F2}");
        }
        // Replaces the stored list, so click numbers always refer to this latest look.
        buttons = Host.FindAll<Button>().ToList();
        for (var i = 0; i < buttons.Count; i++)
        {
            // Prefixing the parent name gives labels such as Menu/Play.
            var label = buttons[i].transform.parent ? buttons[i].transform.parent.name + "/" + buttons[i].name : buttons[i].name;
            System.Console.WriteLine($"button {i + 1}: {label}{(buttons[i].interactable ? "" : " (can't be clicked)")}");
        }
        foreach (var car in Host.FindAll<CarBase>())
        {
            System.Console.WriteLine($"car {car.name} at {car.transform.position} health {car.carHealth.Health}/{car.carHealth.MaxHealth}");
        }
    }
}
