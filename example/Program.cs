/*
 * Runs the game from a text console. Main may open a prefs file, Start registers the scenes and
 * opens Home, and each input line goes to Run. Run turns the line into an engine action or a
 * reflective call on a script of the open scene, and writes any result or error to the given
 * writer. Prefs are saved once the loop ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the Home and Play2 scenes, opens Home, then takes the
/// player's clicks and keys as typed commands, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // --prefs takes the next argument as the prefs file; when --prefs is the last argument it
        // is ignored.
        int prefs = Array.IndexOf(args, "--prefs");
        if (prefs >= 0 && prefs + 1 < args.Length)
        {
            PlayerPrefs.Open(args[prefs + 1]);
        }
        Start();
        string line;
        // The loop ends on a quit request from the game, on end of input, or on a line reading
        // quit, whatever spaces surround it.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line, Console.Out);
        }
        PlayerPrefs.Save();
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Open("Home");
        Engine.Frame();
    }

    public static void Run(string line, TextWriter output)
    {
        // Runs of spaces count as one separator, so a blank line gives no words and returns
        // without output.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing argument, such as key with no key name, throws on its index and is written as
        // an error line instead of stopping the host.
        try
        {
            switch (word.Length == 0 ? "" : word[0])
            {
                case "": return;
                case "call": Call(word[1], word.Length > 2 ? string.Join(" ", word.Skip(2)) : null); return;
                case "key":
                    Engine.PressKey(Enum.Parse<KeyCode>(word[1]));
                    Engine.Frame();
                    return;
                case "button":
                    Engine.PressButton(word[1]);
                    Engine.Frame();
                    return;
                case "wait":
                    // Seconds become frames of 0.02 each, rounded: wait 0.04 runs 2 frames and
                    // wait 0.1 runs 5, while zero or a negative time runs none.
                    for (int i = (int)Math.Round(Number(word[1]) / 0.02f); i > 0; i--) Engine.Frame();
                    return;
                case "move":
                    GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(Number(word[1]), Number(word[2]), Number(word[3]));
                    return;
                case "pedal":
                    var car = UnityEngine.Object.FindObjectOfType<RCC_CarControllerV3>();
                    car._gasInput = Number(word[1]);
                    car.boostInput = Number(word[2]);
                    return;
                case "show": Show(word.Skip(1).ToArray(), output); return;
            }
            output.WriteLine("error: unknown command " + word[0]);
        }
        catch (Exception e)
        {
            // Reflection wraps what an invoked method throws in an outer exception, so the inner
            // message is the one shown.
            output.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a dot, so 0.5 parses the same under any locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A button's click: the public method of the active component of that type in the open scene.
    static void Call(string target, string arg)
    {
        var name = target.Split('.');
        // The type name is looked up without a namespace in the assembly that holds MainMenu, and
        // the generic FindObjectOfType is built for that type at run time.
        var type = typeof(MainMenu).Assembly.GetType(name[0]) ?? throw new ArgumentException("no type " + name[0]);
        var find = typeof(UnityEngine.Object).GetMethod("FindObjectOfType").MakeGenericMethod(type);
        var script = find.Invoke(null, null) ?? throw new ArgumentException("no active " + name[0]);
        var method = type.GetMethod(name[1]) ?? throw new ArgumentException("no method " + target);
        var parameters = method.GetParameters();
        // Only the first parameter gets a value, converted from the rest of the line; a method
        // with none is called with no arguments.
        object[] args = parameters.Length == 0 ? null : new[] { Argument(parameters[0].ParameterType, arg) };
        method.Invoke(script, args);
    }

    // A number, else an object of the scene (or the objects named after it with an index), else a string.
    static object Argument(Type type, string arg)
    {
        if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return Number(arg);
        if (type == typeof(GameObject)) return Find(arg) ?? throw new ArgumentException("no object " + arg);
        // Items are gathered from arg0, arg1 and so on, stopping at the first missing name or
        // after 100. With Btn0 and Btn1 present and Btn2 absent, this gives two objects, and Btn3
        // is never reached.
        if (type == typeof(GameObject[])) return Enumerable.Range(0, 100).Select(i => Find(arg + i)).TakeWhile(o => o != null).ToArray();
        return arg;
    }

    /// <summary>
    /// Engine.Objects also holds inactive objects, so hidden ones are found too.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    static void Show(string[] names, TextWriter output)
    {
        if (names.Length == 0)
        {
            foreach (var pref in PlayerPrefs.All)
            {
                output.WriteLine(pref.Key + "=" + Convert.ToString(pref.Value, CultureInfo.InvariantCulture));
            }
            output.WriteLine("active: " + string.Join(" ", Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.name)));
            return;
        }
        foreach (var name in names)
        {
            var o = Find(name);
            // An unknown name writes an error line, and the remaining names are still reported.
            if (o == null)
            {
                output.WriteLine("error: no object " + name);
                continue;
            }
            var text = o.GetComponent<Text>();
            var image = o.GetComponent<Image>();
            output.WriteLine(name + (o.activeInHierarchy ? " active" : " inactive")
                + (text != null ? " text \"" + text.text + "\"" : "")
                + (image != null ? " fill " + image.fillAmount.ToString(CultureInfo.InvariantCulture) : ""));
        }
    }
}
