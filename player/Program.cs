// The player host: stands in for the Unity player, which loads the game's scenes, runs the player
// loop and turns a player's taps into button events. It loads "Splash" as a launch does, then reads
// one command a line from standard input until the input ends or the game quits:
//   wait SECONDS        run the player loop for that much game time
//   TYPE.METHOD [ARG]   call a public method of the scene's TYPE component, as a button wired in the scene
//                       does (ARG an int, a float, a bool or a word); a handler the scene wires to a
//                       button taps that button
//   click PATH          tap the Button at PATH (names joined by '/', a number picks a child by index)
//   set PATH VALUE      type into the InputField, drag the Slider, else set the Text at PATH (by name)
//   key NAME            press that KeyCode for the next frame
//   print [PATH]        print the texts at and under PATH (everything when no PATH)
//   look PATH           print what the object at PATH shows beside texts, in one line
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Engine.sceneLoader = Scenes.Load;
        Engine.LoadScene("Splash");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentNullException || e is InvalidCastException || e is OverflowException)
            {
                Console.WriteLine("Not understood: " + line + " (" + e.Message + ")");
            }
        }
    }

    public static void Run(string line)
    {
        var words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "":
                break;
            case "wait":
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "key":
                if (Enum.TryParse(rest, true, out KeyCode key))
                    Engine.PressKey(key);
                else
                    Console.WriteLine("Unknown key " + rest);
                break;
            case "print":
                if (rest is null)
                    Engine.Roots.ForEach(go => Print(go, Segment(go)));
                else if (Resolve(rest) is GameObject target)
                    Print(target, rest);
                break;
            case "look":
                if (Resolve(rest) is GameObject looked)
                    Console.WriteLine(rest + ": " + Look(looked));
                break;
            case "click":
                var clicked = Resolve(rest);
                var button = clicked?.GetComponents<Button>().FirstOrDefault();
                if (button != null)
                    Tap(button);
                else if (clicked != null)
                    Console.WriteLine("No button at " + rest);
                break;
            case "set":
                // A field the scene holds is there before the code first looks it up, so it is made when missing.
                var pathAndValue = (rest ?? string.Empty).Split(' ', 2);
                Set(Scenes.At(pathAndValue[0]), pathAndValue.Length > 1 ? pathAndValue[1] : string.Empty);
                break;
            default:
                Call(words[0], rest);
                break;
        }
    }

    /// <summary>The object at PATH, without making anything; null (and a line saying so) when there is none.</summary>
    public static GameObject Resolve(string path)
    {
        var parts = (path ?? string.Empty).Split('/');
        var go = Engine.Find(parts[0]);
        foreach (var part in parts.Skip(1))
        {
            if (go is null)
                break;
            var children = Children(go);
            go = int.TryParse(part, out int index) ? children.ElementAtOrDefault(index) : children.FirstOrDefault(c => c.name == part);
        }
        if (go is null)
            Console.WriteLine("Nothing at " + path);
        return go;
    }

    static void Set(GameObject go, string value)
    {
        var slider = go.GetComponents<Slider>().FirstOrDefault();
        var text = go.GetComponents<Text>().FirstOrDefault();
        var input = go.GetComponents<InputField>().FirstOrDefault();
        if (input != null || (slider is null && text is null))
            (input ?? go.AddComponent<InputField>()).text = value;
        else if (slider != null)
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else
            text.text = value;
    }

    static void Print(GameObject go, string path)
    {
        if (!go.activeInHierarchy)
            return;
        var texts = go.GetComponents<Text>().Select(t => t.text)
            .Concat(go.GetComponents<TextMeshProUGUI>().Select(t => t.text))
            .Concat(go.GetComponents<InputField>().Select(f => f.text)).ToList();
        bool off = go.GetComponents<Button>().Any(b => !b.interactable);
        if (texts.Count > 0 || off)
            Console.WriteLine(path + ": " + string.Join(" | ", texts).Replace("\n", "\\n") + (off ? " (off)" : string.Empty));
        foreach (var child in Children(go))
            Print(child, path + "/" + Segment(child));
    }

    /// <summary>A child's name, or its index where a sibling has the same name.</summary>
    static string Segment(GameObject go)
    {
        var parent = go.transform.parent;
        if (parent is null)
            return go.name;
        var siblings = Children(parent.gameObject);
        return siblings.Count(s => s.name == go.name) > 1 ? siblings.IndexOf(go).ToString() : go.name;
    }

    /// <summary>A handler the scene wires to a button taps the button; any other public method is called.</summary>
    static void Call(string command, string arg)
    {
        if (Scenes.wired.TryGetValue(arg is null ? command : command + " " + arg, out var button))
            Tap(button);
        else
            Invoke(command, arg);
    }

    /// <summary>An inactive or locked button does nothing, as on a device.</summary>
    static void Tap(Button button)
    {
        if (button.interactable && button.gameObject.activeInHierarchy)
            button.onClick.Invoke();
    }

    /// <summary>
    /// Calls what a scene can wire to a button: a public instance method with no argument or one of a
    /// simple type. OnApplicationPause and OnApplicationFocus are sent to every component, as Unity does.
    /// </summary>
    public static void Invoke(string command, string arg)
    {
        var names = command.Split('.');
        var type = names.Length == 2 ? typeof(Controller).Assembly.GetType(names[0]) : null;
        var method = type is null || !typeof(MonoBehaviour).IsAssignableFrom(type) ? null
            : type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == names[1]
                && (m.IsPublic || m.Name.StartsWith("OnApplication"))
                && (arg is null ? m.GetParameters().Length == 0 : m.GetParameters().Length == 1 && Simple.Contains(m.GetParameters()[0].ParameterType)));
        if (method is null)
        {
            Console.WriteLine("Unknown command " + command);
            return;
        }
        var component = Engine.Roots.SelectMany(All).SelectMany(go => go.GetComponents<MonoBehaviour>()).FirstOrDefault(type.IsInstanceOfType);
        if (component is null)
        {
            Console.WriteLine("No " + names[0] + " in the scene");
            return;
        }
        object[] args = arg is null ? null : new[] { System.Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        if (method.Name.StartsWith("OnApplication"))
        {
            Engine.SendMessage(method.Name, args[0]);
            return;
        }
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    static readonly Type[] Simple = { typeof(int), typeof(float), typeof(bool), typeof(string) };

    /// <summary>What is present of: active, position, interactable, image, animator bools, alpha, sound and localization parameters.</summary>
    static string Look(GameObject go)
    {
        var parts = new List<string> { go.activeInHierarchy ? "active" : "inactive", "at " + Format(go.transform.position.x, go.transform.position.y) };
        parts.AddRange(go.GetComponents<Selectable>().Take(1).Select(s => s.interactable ? "interactable" : "not interactable"));
        parts.AddRange(go.GetComponents<Image>().Select(i => "sprite " + (i.sprite?.name ?? "none") + " colour " + Format(i.color.r, i.color.g, i.color.b, i.color.a)));
        parts.AddRange(go.GetComponents<Animator>().SelectMany(a => a.bools).Select(b => b.Key + " " + b.Value.ToString().ToLower()));
        parts.AddRange(go.GetComponents<CanvasGroup>().Select(c => "alpha " + Format(c.alpha)));
        parts.AddRange(go.GetComponents<AudioSource>().Select(a => "volume " + Format(a.volume) + " pitch " + Format(a.pitch) + (a.isPlaying ? " playing" : " stopped")));
        parts.AddRange(go.GetComponents<LocalizationParamsManager>().SelectMany(l => l.parameters).Select(p => p.Key + " " + p.Value));
        return string.Join(", ", parts);
    }

    static string Format(params float[] values) =>
        values.Length == 1 ? values[0].ToString("0.##", CultureInfo.InvariantCulture)
            : "(" + string.Join(", ", values.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture))) + ")";

    static List<GameObject> Children(GameObject go) =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).ToList();

    static IEnumerable<GameObject> All(GameObject go) => new[] { go }.Concat(Children(go).SelectMany(All));
}
