using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;

/// <summary>
/// Does the engine host's part: registers a builder for every scene the game loads, loads "main" and
/// turns typed commands into key presses, pad states, clicks and simulated time.
/// </summary>
public static class GameHost
{
    static readonly Dictionary<int, HashSet<string>> padButtons = new Dictionary<int, HashSet<string>>();
    static readonly Dictionary<int, float[]> padSticks = new Dictionary<int, float[]>();

    public static bool HasQuit { get { return Engine.QuitRequested; } }

    /// <summary>
    /// Resets the engine, registers the scenes and loads the main menu (its Starts have run on return).
    /// </summary>
    public static void Boot()
    {
        Engine.Reset();
        ResetGameStatics();
        padButtons.Clear();
        padSticks.Clear();
        Scenes.RegisterAll();
        SceneManager.LoadScene("main");
        Engine.Step();
        Engine.Step();
    }

    /// <summary>
    /// Gives the game's static state the values of a fresh start of the program, so that a boot in the
    /// same process (the tests' restarts) starts as a new process would.
    /// </summary>
    static void ResetGameStatics()
    {
        foreach (Type type in typeof(MainManager).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral || field.IsInitOnly) continue;
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
        }
    }

    /// <summary>
    /// Runs one typed command and returns what it has to show (empty for most commands).
    /// </summary>
    public static string Execute(string p_line)
    {
        string[] words = p_line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        try
        {
            switch (words[0].ToLowerInvariant())
            {
                case "press":
                    Engine.Press(Key(words[1]));
                    Engine.Step();
                    return string.Empty;
                case "release":
                    Engine.Release(Key(words[1]));
                    Engine.Step();
                    return string.Empty;
                case "tap":
                    Engine.Press(Key(words[1]));
                    Engine.Step();
                    Engine.Release(Key(words[1]));
                    Engine.Step();
                    return string.Empty;
                case "pad":
                    return Pad(words);
                case "stick":
                    Stick(words);
                    return string.Empty;
                case "click":
                    return Click(string.Join(" ", words.Skip(1)));
                case "wait":
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return string.Empty;
                case "show":
                    return Show();
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "bad command: " + p_line.Trim();
        }
    }

    static KeyCode Key(string p_name)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), p_name, true);
    }

    /// <summary>
    /// pad N BUTTON holds a button of gamepad N (0 or 1); pad N release BUTTON lets it go.
    /// </summary>
    static string Pad(string[] p_words)
    {
        int pad = int.Parse(p_words[1]);
        bool release = p_words[2].Equals("release", StringComparison.OrdinalIgnoreCase);
        string button = (release ? p_words[3] : p_words[2]).ToUpperInvariant();
        if (!PadButtonNames.Contains(button)) return "unknown button: " + button;
        HashSet<string> held = Held(pad);
        if (release) held.Remove(button); else held.Add(button);
        ApplyPad(pad);
        Engine.Step();
        return string.Empty;
    }

    static readonly string[] PadButtonNames = { "A", "B", "X", "Y", "START", "BACK", "GUIDE", "LB", "RB", "LS", "RS", "LT", "RT", "UP", "DOWN", "LEFT", "RIGHT" };

    /// <summary>
    /// stick N LX LY RX RY sets both sticks of gamepad N until the next stick command.
    /// </summary>
    static void Stick(string[] p_words)
    {
        int pad = int.Parse(p_words[1]);
        padSticks[pad] = p_words.Skip(2).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        if (padSticks[pad].Length != 4) throw new FormatException();
        ApplyPad(pad);
        Engine.Step();
    }

    static HashSet<string> Held(int p_pad)
    {
        if (!padButtons.ContainsKey(p_pad)) padButtons[p_pad] = new HashSet<string>();
        return padButtons[p_pad];
    }

    static void ApplyPad(int p_pad)
    {
        HashSet<string> held = Held(p_pad);
        float[] sticks = padSticks.ContainsKey(p_pad) ? padSticks[p_pad] : new float[4];
        Func<string, ButtonState> state = name => held.Contains(name) ? ButtonState.Pressed : ButtonState.Released;
        GamePadButtons buttons = new GamePadButtons(state("START"), state("BACK"), state("LS"), state("RS"),
            state("LB"), state("RB"), state("GUIDE"), state("A"), state("B"), state("X"), state("Y"));
        GamePadDPad dpad = new GamePadDPad(state("UP"), state("DOWN"), state("LEFT"), state("RIGHT"));
        GamePadThumbSticks thumbs = new GamePadThumbSticks(new GamePadThumbSticks.StickValue(sticks[0], sticks[1]),
            new GamePadThumbSticks.StickValue(sticks[2], sticks[3]));
        GamePadTriggers triggers = new GamePadTriggers(held.Contains("LT") ? 1 : 0, held.Contains("RT") ? 1 : 0);
        GamePad.SetState((PlayerIndex)p_pad, new GamePadState(true, buttons, dpad, thumbs, triggers));
    }

    /// <summary>
    /// Clicks the active Button on the GameObject of that name, as a pointer click would.
    /// </summary>
    static string Click(string p_name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == p_name);
        if (button == null) return "no active button named " + p_name;
        if (!button.interactable) return p_name + " is not interactable";
        button.onClick.Invoke();
        Engine.Step();
        return string.Empty;
    }

    /// <summary>
    /// The active scene, the selected object and every active text, as "object name: text".
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene: ").Append(SceneManager.GetActiveScene().name);
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
        {
            sb.Append("  selected: ").Append(EventSystem.current.currentSelectedGameObject.name);
        }
        foreach (Component text in Texts())
        {
            sb.AppendLine();
            sb.Append(text.gameObject.name).Append(": ").Append(TextOf(text));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Every active UI text (legacy and TMP) in hierarchy order.
    /// </summary>
    public static IEnumerable<Component> Texts()
    {
        List<Component> texts = new List<Component>();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Collect(root, texts);
        }
        return texts;
    }

    static void Collect(Transform p_trans, List<Component> p_texts)
    {
        if (!p_trans.gameObject.activeInHierarchy) return;
        foreach (Component c in p_trans.GetComponents<Component>())
        {
            if ((c is Text || c is TMP_Text) && ((Behaviour)c).enabled) p_texts.Add(c);
        }
        foreach (Transform child in p_trans)
        {
            Collect(child, p_texts);
        }
    }

    public static string TextOf(Component p_text)
    {
        return p_text is Text ? ((Text)p_text).text : ((TMP_Text)p_text).text;
    }
}
