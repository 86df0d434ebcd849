using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game's scripts. It loads the scenes of Scenes, reads lines
/// from standard input until quit or the end of input, plays each, and prints the screen after it.
/// </summary>
public static class Play
{
    const string Usage = "lines: wait S | touch X S | click NAME | key escape | gui TEXT | quit";

    public static void Main(string[] args)
    {
        // Invariant culture keeps the floats in Screen's output written with a dot, as "0.5",
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register(args.Contains("--debug"));
        Engine.LoadScene("Menu");
        // One frame before the first print runs the Menu scripts' Start, so their texts are filled
        // in.
        Engine.Frame();
        Console.WriteLine(Screen());
        // Stops on end of input (null) or on a line that is quit after trimming; quit prints no
        // screen.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            Console.WriteLine(Do(line));
    }

    /// <summary>Plays one input line and returns the screen after it.</summary>
    public static string Do(string line)
    {
        // At most two parts: "touch 3 1.5" gives the command touch and rest "3 1.5". A bare "wait"
        // leaves rest empty, which float.Parse refuses.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        try {
            switch (words[0]) {
                case "wait":
                    Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "touch":
                    var numbers = rest.Split(' ').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    // Fewer than two numbers throws IndexOutOfRangeException, which is caught
                    // below as a usage error; extra numbers are ignored.
                    Hold(numbers[0], numbers[1]);
                    break;
                case "click":
                    var refused = Click(rest);
                    if (refused != null) return refused;
                    break;
                case "key" when rest == "escape":
                    Engine.key = KeyCode.Escape;
                    Engine.Frame();
                    break;
                case "gui":
                    Engine.guiClick = rest;
                    Engine.Frame();
                    // Only the first frame's OnGUI sees the click; the second frame redraws the
                    // captions after whatever the click changed.
                    Engine.Frame();
                    break;
                default:
                    return Usage;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
            return Usage;
        }
        return Screen();
    }

    static void Run(float seconds)
    {
        // The frame count is the seconds divided by the 0.02 s step, rounded: wait 1 runs 50
        // frames.
        for (int i = 0; i < Math.Round(seconds / Engine.Step); i++) Engine.Frame();
    }

    /// <summary>A finger at screen x for that many seconds: Began, then held, then lifted (Ended).</summary>
    static void Hold(float x, float seconds)
    {
        // There is at least one frame after Began, so the touch always ends. For example, touch 3
        // 0.1 gives 5, hence Began, four Stationary frames and Ended, six frames in all.
        int frames = Math.Max(1, (int) Math.Round(seconds / Engine.Step));
        for (int i = 0; i <= frames; i++) {
            var phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Stationary;
            Engine.touch = new Touch { position = new Vector2(x, 0), phase = phase };
            Engine.Frame();
        }
        Engine.touch = null;
    }

    /// <summary>Presses the first active button of that name, unless an active overlay covers it.</summary>
    static string Click(string name)
    {
        // Objects lists only active objects, so a button on a hidden panel counts as missing.
        var button = Engine.Objects.Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) return "no active button " + name;
        if (Covered(button.gameObject)) return name + " is covered by " + Scenes.covers[button.gameObject].name;
        // A second frame lets a scene that the click loaded start before the screen is shown.
        Engine.Frame(button.onClick.Invoke);
        Engine.Frame();
        return null;
    }

    public static string Screen()
    {
        var screen = new StringBuilder();
        var objects = Engine.Objects.ToList();
        foreach (var gameObject in objects) {
            var panel = gameObject.GetComponent<AchievementPanel>();
            if (panel != null) {
                var colour = gameObject.GetComponent<Image>().color;
                screen.AppendLine($"panel: colour ({colour.r}, {colour.g}, {colour.b}), progress {panel.progressImage.fillAmount:0.##}");
            }
            var text = gameObject.GetComponent<Text>();
            if (text != null) screen.AppendLine(gameObject.name + ": " + text.text.Replace("\n", " / "));
            var fish = gameObject.GetComponent<Fish>();
            if (fish != null) screen.AppendLine($"{(fish.shark ? "shark" : "fish")} {gameObject.GetComponent<SpriteRenderer>().sprite.name}: {Position(gameObject)}");
            if (gameObject.GetComponent<Hook>() != null)
                screen.AppendLine($"hook: {Position(gameObject)}{(gameObject.GetComponent<SpriteRenderer>().color.g == 0 ? " red" : "")}");
        }
        // Hearts show only in the scene that has a PlayerController. The count is of active
        // objects named Heart, so a hidden heart drops out.
        if (objects.Any(g => g.GetComponent<PlayerController>() != null))
            screen.AppendLine("hearts: " + objects.Count(g => g.name == "Heart"));
        screen.AppendLine("buttons: " + string.Join(", ", objects.Where(g => g.GetComponent<Button>() != null).Select(g => g.name + (Covered(g) ? " (covered)" : ""))));
        foreach (var caption in Engine.guiCaptions) screen.AppendLine("gui: " + caption.Replace("\n", " / "));
        if (Time.timeScale == 0) screen.AppendLine("(paused)");
        return screen.ToString();
    }

    static bool Covered(GameObject button)
    {
        // A button with no entry in covers is never covered; a button with an entry is covered
        // only while its overlay is active in the hierarchy.
        return Scenes.covers.TryGetValue(button, out var overlay) && overlay.activeInHierarchy;
    }

    static string Position(GameObject gameObject)
    {
        var position = gameObject.transform.position;
        return $"({position.x:0.0}, {position.y:0.0})";
    }
}
