// Plays the scene the way a player would: buttons, presses, keys, waiting and the developer console, and prints
// what the screen shows after each command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start must come first, because it registers and loads the scene that every other command reads
/// from. Commands that act on the scene answer with Screen's text, while unknown commands and
/// unreadable input answer with a single line.
/// </summary>
public static class Game
{
    public const string SceneName = "Game";

    public static string Start()
    {
        StandIn.RegisterScene(SceneName, GameScene.Build);
        StandIn.LoadScene(SceneName);
        StandIn.Step(2);
        return Screen();
    }

    // What a command names but the start cannot read: a component, method, key or number.
    class Unreadable : Exception
    {
        public Unreadable(string what) : base(what) { }
    }

    public static string Run(string command)
    {
        // Empty entries are dropped, so doubled spaces do no harm. rest is every word after the
        // first, joined back with single spaces.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        // Only Unreadable is turned into a message, and it is printed without the screen. Any
        // other exception passes to the caller.
        try
        {
            return Run(words, rest);
        }
        catch (Unreadable unreadable)
        {
            return "Could not read " + unreadable.Message + "\n";
        }
    }

    static string Run(string[] words, string rest)
    {
        switch (words[0])
        {
            case "click":
                // With no word after click, the target is empty; it has no dot and is reported as
                // unreadable. If the target is readable but no matching component is active and
                // visible, a notice and the screen are printed with no step.
                if (!Click(words.ElementAtOrDefault(1) ?? "", words.Skip(2).ToArray())) return "Nothing to click: " + words[1] + "\n" + Screen();
                StandIn.Step(2);
                break;
            case "press": Press(rest, true); break;
            case "release": Press(rest, false); break;
            case "tap": Press(rest, true); Press(rest, false); break;
            case "hold":
                // The seconds are read before anything is pressed, so "hold x left" fails with
                // nothing held. "hold 1.5 left" presses on the left, waits 1.5 and releases at the
                // same point.
                float seconds = Number(words.ElementAtOrDefault(1));
                Press(string.Join(" ", words.Skip(2)), true);
                StandIn.Wait(seconds);
                Press(string.Join(" ", words.Skip(2)), false);
                break;
            case "key":
                if (!Enum.TryParse(rest, true, out KeyCode key)) throw new Unreadable("the key: " + rest);
                StandIn.PressKey(key);
                StandIn.Step();
                break;
            case "wait": StandIn.Wait(Number(rest)); break;
            case "console":
                Transform rows = Rennotra.Console.instance.content;
                // Rows are counted before Submit so that only the rows this command adds are
                // printed. Math.Min keeps the start in range if rows went away: with 5 before and
                // 3 after, nothing is printed.
                int before = rows.childCount;
                Rennotra.Console.instance.Submit(rest);
                StandIn.Step(2);
                var output = new StringBuilder();
                for (int i = Math.Min(before, rows.childCount); i < rows.childCount; i++)
                    output.Append("  console: ").Append(rows.GetChild(i).GetComponent<ConsoleLogEntry>().textField.text).Append('\n');
                return output + Screen();
            default: return "Unknown command: " + words[0] + "\n";
        }
        return Screen();
    }

    static float Number(string text)
    {
        // float.TryParse uses the current culture here, unlike Convert below, which uses the
        // invariant culture. A missing word arrives as null and is reported as unreadable.
        return float.TryParse(text, out float number) ? number : throw new Unreadable("the number: " + text);
    }

    /// <summary>
    /// The pointer keeps its last x between commands, so a press with no side, or an unknown one,
    /// acts where the last left or right was. y stays at mid-height. On a screen 800 wide, left
    /// puts x at 200 and right at 600.
    /// </summary>
    static Vector2 pointer = new Vector2(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f);

    static void Press(string side, bool down)
    {
        if (side == "left") pointer.x = UnityEngine.Screen.width * 0.25f;
        else if (side == "right") pointer.x = UnityEngine.Screen.width * 0.75f;
        StandIn.SetPointer(pointer, down);
        StandIn.Step();
    }

    // click <Component>[#n].<Method> [arguments]: calls that public method on the n-th active such component.
    static bool Click(string target, string[] args)
    {
        // The split is at the last dot, so a full name such as Rennotra.Console.Submit gives the
        // type Rennotra.Console and the method Submit.
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new Unreadable("the button: " + target);
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int index = 0;
        int hash = typeName.IndexOf('#');
        if (hash >= 0)
        {
            // "GameUI#1.StartGame" takes the second active GameUI; without a # the first is used.
            if (!int.TryParse(typeName.Substring(hash + 1), out index)) throw new Unreadable("the number: " + typeName.Substring(hash + 1));
            typeName = typeName.Substring(0, hash);
        }
        // The game's assembly is searched before Unity's, and the first type whose full or short
        // name matches wins.
        Type type = typeof(GameLogic).Assembly.GetTypes().Concat(typeof(MonoBehaviour).Assembly.GetTypes())
            .FirstOrDefault(t => t.FullName == typeName || t.Name == typeName) ?? throw new Unreadable("the component: " + typeName);
        // A method fits when its required parameters are no more than the words given and its
        // total parameters no fewer. Two words fit M(a, b, c = 0) but not M(a). The first fit in
        // GetMethods order is used, and parameters beyond the words take their defaults.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == methodName
            && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
            ?? throw new Unreadable("the method: " + target);
        Component component = Active(type).ElementAtOrDefault(index);
        // Unity's bool test on a Component treats a destroyed object as missing, and an index past
        // the active components also gives null here.
        if (!component || Hidden(component, methodName)) return false;
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = method.Invoke(component, values);
        // Invoking a coroutine method only builds its iterator, so the iterator is started on the
        // component for its body to run.
        if (result is IEnumerator routine)
        {
            ((MonoBehaviour)component).StartCoroutine(routine);
        }
        return true;
    }

    static object Convert(string value, Type type)
    {
        try
        {
            // Enum values match ignoring case. Other values convert with the invariant culture, so
            // "0.5" always reads with a dot.
            if (type.IsEnum) return Enum.Parse(type, value, true);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            throw new Unreadable("the argument: " + value);
        }
    }

    // A method that the scene's buttons call, while every such button is hidden: a player could not press it.
    static bool Hidden(Component component, string methodName)
    {
        // Inactive buttons are searched too, and only persistent listeners count, so a method
        // wired at run time with AddListener is never seen as hidden. A method that no button
        // calls is treated as visible.
        var wired = Rennotra.UI.UI.mainCanvas.GetComponentsInChildren<Button>(true).Where(button =>
            Enumerable.Range(0, button.onClick.GetPersistentEventCount()).Any(i =>
                button.onClick.GetPersistentTarget(i) == component && button.onClick.GetPersistentMethodName(i) == methodName)).ToList();
        return wired.Count > 0 && !wired.Any(button => button.gameObject.activeInHierarchy);
    }

    static IEnumerable<Component> Active(Type type)
    {
        return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => c.gameObject.activeInHierarchy);
    }

    public static string Screen()
    {
        var text = new StringBuilder();
        text.Append("screens: ").Append(string.Join(", ", MenuScreen.screens.Where(s => s && s.open).Select(s => s.name))).Append('\n');
        foreach (Text label in Active(typeof(Text)).Cast<Text>().Where(t => !string.IsNullOrWhiteSpace(t.text) && !t.GetComponentInParent<Rennotra.Console>()))
        {
            text.Append("  ").Append(label.name).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
        }
        int card = 0;
        foreach (CarListObject listed in Active(typeof(CarListObject)).Cast<CarListObject>())
        {
            text.AppendFormat("  card #{0}: {1}{2}\n", card++, listed.data ? listed.data.carName : "empty",
                listed.inTopSelection ? " (slot)" : listed.unlocked ? "" : " (locked)");
        }
        if (The.player && (GameLogic.gameState == GameState.InGame || GameLogic.gameState == GameState.Revive))
        {
            Vector3 car = The.player.transform.position;
            text.AppendFormat("car {0} at z {1:0.0} x {2:0.00}, speed {3:0.0}, {4}, cars left {5}, ${6}\n",
                The.player.skin ? The.player.skin.carName : "?", car.z, car.x, Var.carSpeed, The.player.state, GameLogic.parkingsLeft, Var.score);
            // Lists spots from 2 m behind the car onward, nearest first, at most six. The offset
            // is signed with one decimal, so a spot at z 12.3 with the car at 10 prints +2.3 m. An
            // x below 0 prints left.
            foreach (ParkingSpot spot in The.world.activeParkingSpots.Where(s => s && s.transform.position.z > car.z - 2)
                .OrderBy(s => s.transform.position.z).Take(6))
            {
                Vector3 pos = spot.transform.position;
                text.AppendFormat("  spot {0} {1:+0.0;-0.0} m: {2}{3}{4}\n", pos.x < 0 ? "left " : "right", pos.z - car.z,
                    spot.type, spot.parked ? ", taken" : ", free", spot.tutorialObject ? ", arrow" : "");
            }
        }
        return text.ToString();
    }
}
