/*
 * Runs the game from the console. Main starts the first scene and then reads commands one line at
 * a time until quit, the end of input or a quit request from the engine. Execute turns each
 * command into input or engine steps, so most commands advance at least one frame. Find resolves
 * names with an optional "#n" index, and Show numbers duplicate names the same way, so names
 * printed by show can be typed back into click or hover.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for a person: starts the first scene (MainMenu, or the one named on the command
/// line), then runs frames and takes typed commands, one a line, from the keyboard or a piped file.
/// </summary>
public static class Program
{
    private const string Help = @"Commands:
  <n>                 run n frames (30 a second in the game)
  wait <seconds>      run frames for that many seconds
  press <key>         press and release a key (W A S D F R Space Escape, arrows)
  hold <key> <n>      hold a key for n frames
  click <name>        click the named control; name#2 is the second of that name, as 'show' lists them
  hover <name>        move the pointer over the named control
  mouse <x> <y>       put the mouse at a screen point (1920 x 1080, origin bottom left)
  aim <name>          put the mouse over the named object
  lmb | rmb           press the left or right mouse button for a frame
  scroll <amount>     turn the mouse wheel (positive zooms in)
  slider <name> <v>   set a slider to a step
  choose <name> <i>   choose option i of a dropdown
  show [name ...]     where the named objects are; without names, the controls, texts and pictures on screen
  scene               the active scene and game state
  help | quit";

    public static void Main(string[] args)
    {
        // Seeding from the tick count means random events differ from one run to the next.
        UnityEngine.Random.InitState(Environment.TickCount);
        Engine.OnPlayed += record => Console.WriteLine(record);
        // The first command-line argument, if given, is the name of the scene to start.
        Scenes.Start(args.Length > 0 ? args[0] : "MainMenu");
        Engine.Step();
        Console.WriteLine("[Host] Type 'help' for the commands.");

        string line;
        // Reading stops at the end of input (ReadLine returns null), when the engine requests a
        // quit, or when Execute returns false.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Execute(line.Trim())) break;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Only format, argument and index errors, such as a missing word or an unknown
                // name, are printed and skipped; any other exception ends Main.
                Console.WriteLine($"[Host] {e.Message}");
            }
        }
        Console.WriteLine("[Host] Stopped");
    }

    /// <summary>
    /// Runs one command; false once the host should stop.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with "#" are ignored and are not echoed.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        Console.WriteLine($"> {line}");

        switch (words[0].ToLowerInvariant())
        {
            case "quit":
                return false;
            case "help":
                Console.WriteLine(Help);
                break;
            case "wait":
                Engine.RunSeconds(Number(words[1]));
                break;
            case "press":
                // The key stays held for exactly one Step before it is released.
                Input.PressKey(Key(words[1]));
                Engine.Step();
                Input.ReleaseKey(Key(words[1]));
                break;
            case "hold":
                Input.PressKey(Key(words[1]));
                Engine.Run(int.Parse(words[2]));
                Input.ReleaseKey(Key(words[1]));
                break;
            case "click":
                // The click still costs a frame even when nothing took it.
                if (!Engine.Click(Find(words))) Console.WriteLine("[Host] Nothing there takes a click");
                Engine.Step();
                break;
            case "hover":
                Engine.Hover(Find(words));
                Engine.Step();
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
                Engine.Step();
                break;
            case "aim":
                // The object's world position is converted through Camera.main, so aim needs a
                // camera tagged MainCamera in the scene.
                Input.mousePosition = Camera.main.WorldToScreenPoint(Find(words).transform.position);
                Engine.Step();
                break;
            case "lmb":
            case "rmb":
                // Left maps to button 0 and right to button 1.
                Input.PressMouseButton(words[0] == "lmb" ? 0 : 1);
                Engine.Step();
                break;
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0f, Number(words[1]));
                Engine.Step();
                break;
            case "slider":
                // Only words[1] is used here, so unlike click or hover, slider and choose names
                // cannot contain spaces.
                Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
                Engine.Step();
                break;
            case "choose":
                Find(words[1]).GetComponent<TMP_Dropdown>().value = int.Parse(words[2]);
                Engine.Step();
                break;
            case "show":
                Show(words.Skip(1).ToArray());
                break;
            case "scene":
                // If no GameStateManager is registered, the state prints as empty.
                Console.WriteLine($"[Host] Scene {SceneManager.GetActiveScene().name}, state {ServiceLocator.Get<GameStateManager>()?.CurrentState}, time scale {Time.timeScale}");
                break;
            default:
                // Any other word must be a frame count; a non-number throws a FormatException,
                // which Main reports.
                Engine.Run(int.Parse(words[0]));
                break;
        }
        return true;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static KeyCode Key(string name)
    {
        // Key names match KeyCode names case-insensitively, so "space" and "Space" both work.
        return Enum.TryParse(name, true, out KeyCode key) ? key : throw new ArgumentException($"No key {name}");
    }

    /// <summary>
    /// Joining every word after the command lets a name that contains spaces be found.
    /// </summary>
    private static GameObject Find(string[] words) => Find(string.Join(' ', words.Skip(1)));

    /// <summary>
    /// An active object by name; "name#2" is the second of that name, in the order 'show' lists them.
    /// </summary>
    private static GameObject Find(string name)
    {
        // For "Button#2" the search is for "Button" and the second match is taken; a "#" at the
        // start or a non-numeric suffix means the whole text is searched as a name, with the first
        // match taken.
        string plain = name;
        int hash = name.LastIndexOf('#');
        if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out int index)) index = 1;
        else plain = name.Substring(0, hash);
        return Engine.AllObjects().Where(go => go.name == plain && go.activeInHierarchy).ElementAtOrDefault(index - 1)
            ?? throw new ArgumentException($"No active object named {name}");
    }

    /// <summary>
    /// The screen's plain stand-in: each object's place, and what a player would see on it and in it.
    /// </summary>
    private static void Show(string[] names)
    {
        // Without names, show lists selectables together with any text or sprite image whose
        // parent is not a selectable, so a button's label appears through the button's own Looks.
        var shown = names.Length > 0
            ? names.Select(Find)
            : Engine.AllObjects().Where(go => go.activeInHierarchy && (go.GetComponent<Selectable>() != null
                || ((go.GetComponent<TMP_Text>() != null || go.GetComponent<Image>()?.sprite != null) && go.transform.parent?.GetComponent<Selectable>() == null)));
        var seen = new System.Collections.Generic.Dictionary<string, int>();
        foreach (GameObject go in shown)
        {
            // The nth object with the same name is printed as "name#n", which matches the index
            // Find uses when objects come in AllObjects order.
            seen[go.name] = seen.TryGetValue(go.name, out int count) ? count + 1 : 1;
            string name = seen[go.name] > 1 ? $"{go.name}#{seen[go.name]}" : go.name;
            string control = go.GetComponent<Selectable>() is Selectable s ? $" [{s.GetType().Name}{(s.interactable ? "" : ", disabled")}{State(s)}]" : "";
            Console.WriteLine($"[Host] {name} at {go.transform.position}{control}{Looks(go, "")}");
        }
    }

    /// <summary>
    /// The texts and pictures on an object and its active children.
    /// </summary>
    private static string Looks(GameObject go, string path)
    {
        // Children are prefixed "child=" at each level, so a button's label prints as Text="Play".
        string looks = go.GetComponent<TMP_Text>() is TMP_Text label ? $" {path}\"{label.text}\"" : "";
        if (go.GetComponent<Image>()?.sprite is Sprite sprite) looks += $" {path}<{sprite.name}>";
        if (go.GetComponent<SpriteRenderer>()?.sprite is Sprite drawn) looks += $" {path}<{drawn.name}>";
        foreach (Transform child in go.transform)
        {
            // Inactive children and selectable children are skipped, because show lists
            // selectables on their own lines.
            if (child.gameObject.activeSelf && child.GetComponent<Selectable>() == null) looks += Looks(child.gameObject, child.name + "=");
        }
        return looks;
    }

    private static string State(Selectable s)
    {
        // A dropdown prints the text of its selected option, or nothing when the value is beyond
        // its options.
        return s switch
        {
            Toggle t => t.isOn ? ", on" : "",
            Slider slider => $", {slider.value}",
            TMP_Dropdown d => $", {d.options.ElementAtOrDefault(d.value)?.text}",
            _ => ""
        };
    }
}
