/*
 * Reads the command-line options, loads saved prefs and server data, builds level 0 and advances
 * the game loop one second. It then reads console lines until input ends. Each line is echoed,
 * handed to Run, and followed by another second of the loop. Run either acts on the engine (show,
 * key, level, wait, message) or uses reflection to invoke a public static game method ("call
 * Type.Method args") or a method on a named object's component ("Name#n Method args"). Prefs are
 * saved once input runs out.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KadoSaku.Api;
using Mercury.Event;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Starts the game's scene on the engine stand-in and turns typed lines into what a player and the
/// engine do. Usage: [server.json] [--prefs prefs.json] [--offline]
/// </summary>
public static class Program
{
    /// <summary>
    /// The assembly holding the game's types; "message" and "call" look types up here by simple
    /// name.
    /// </summary>
    static readonly Assembly game = typeof(GiftingManager).Assembly;

    public static void Main(string[] args)
    {
        string server = null, prefs = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs")
            {
                // "--prefs" takes the next argument as its path and skips over it.
                prefs = args[++i];
            }
            else if (args[i] == "--offline")
            {
                Application.internetReachability = NetworkReachability.NotReachable;
            }
            else
            {
                // Any other argument is the server file path; if several are given, the last one
                // wins.
                server = args[i];
            }
        }
        PlayerPrefs.Load(prefs);
        // With no server file, an empty JSON object is loaded.
        KSServer.Load(server != null ? File.ReadAllText(server) : "{}");
        // Scene.Build is handed to GameLoop as its level builder, and level 0 is built directly
        // here.
        GameLoop.levelBuilder = Scene.Build;
        Scene.Build(0);
        GameLoop.Run(1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                // Empty entries are dropped, so repeated spaces never produce empty words.
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // Reflection's Invoke wraps an exception thrown inside the called method in a
                // TargetInvocationException, so the inner message is printed when there is one.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            // The loop advances after every command, including one that failed.
            GameLoop.Run(1f);
        }
        PlayerPrefs.Save();
    }

    public static void Run(string[] words)
    {
        // The words after the verb and its target are the arguments, so "call
        // KSAdapter.GetPlayerProfileModel" gives none and "Shop Buy 3" gives ["3"].
        string[] args = words.Skip(2).ToArray();
        switch (words[0])
        {
            case "show":
                // Only root transforms are passed here; Show recurses through their children.
                foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                {
                    Show(root, "");
                }
                break;
            case "key":
                GameLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "level":
                GameLoop.LoadLevel(int.Parse(words[1]));
                break;
            case "wait":
                GameLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "message":
                // The first game type with exactly that name is built with its parameterless
                // constructor and cast to BaseMessage; if no type has that name, First throws.
                Messenger.Instance.TriggerMessage((BaseMessage)Activator.CreateInstance(game.GetTypes().First(t => t.Name == words[1])));
                break;
            case "call":
                string[] name = words[1].Split('.');
                // Only non-delegate parameters count toward the match, because Arguments fills
                // delegate parameters with printing callbacks, so "call KSAdapter.ShowLoginPage"
                // with no words matches ShowLoginPage(Action<bool>).
                MethodInfo method = game.GetTypes().First(t => t.Name == name[0]).GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .First(m => m.Name == name[1] && m.GetParameters().Count(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType)) == args.Length);
                Print(method, method.Invoke(null, Arguments(method, args)));
                break;
            default:
                string[] target = words[0].Split('#');
                // Inactive objects are searched too. "#n" picks the nth object with that name,
                // counting from 1: "Shop#2" takes index 1, and a plain "Shop" takes index 0. When
                // there are too few, the result is null.
                GameObject go = Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject)
                    .Where(g => g.name == target[0]).ElementAtOrDefault(target.Length > 1 ? int.Parse(target[1]) - 1 : 0);
                if (go == null)
                {
                    throw new ArgumentException("no object " + words[0]);
                }
                foreach (Component c in go.GetComponents<Component>())
                {
                    // Unlike "call", delegate parameters count here as well, and the first
                    // component in GetComponents order with a match wins.
                    MethodInfo button = c.GetType().GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == args.Length);
                    if (button != null)
                    {
                        Print(button, button.Invoke(c, Arguments(button, args)));
                        return;
                    }
                }
                throw new ArgumentException(words[0] + " has no " + words[1]);
        }
    }

    /// <summary>
    /// Typed words for the plain parameters; a callback that prints what it receives for a delegate.
    /// </summary>
    static object[] Arguments(MethodInfo method, string[] words)
    {
        // Counts the words used so far; only non-delegate parameters take a word.
        int next = 0;
        return method.GetParameters().Select(p =>
        {
            if (typeof(Delegate).IsAssignableFrom(p.ParameterType))
            {
                // The lambda takes the delegate's own parameter types and boxes each one into the
                // object array passed to PrintCallback.
                ParameterInfo[] inputs = p.ParameterType.GetMethod("Invoke").GetParameters();
                ParameterExpression[] parameters = inputs.Select(i => Expression.Parameter(i.ParameterType)).ToArray();
                Expression print = Expression.Call(typeof(Program).GetMethod("PrintCallback", BindingFlags.NonPublic | BindingFlags.Static),
                    Expression.NewArrayInit(typeof(object), parameters.Select(x => Expression.Convert(x, typeof(object)))));
                return Expression.Lambda(p.ParameterType, print, parameters).Compile();
            }
            string word = words[next++];
            // Enums are parsed by member name; other types use invariant culture, so "1.5" reads
            // as one and a half in any locale.
            return p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, word) : Convert.ChangeType(word, p.ParameterType, CultureInfo.InvariantCulture);
        }).ToArray();
    }

    static void Print(MethodInfo method, object result)
    {
        // Void methods print nothing, while a null return prints "null".
        if (method.ReturnType != typeof(void))
        {
            Console.WriteLine("= " + Format(result));
        }
    }

    static void PrintCallback(object[] values)
    {
        Console.WriteLine("callback: " + string.Join(", ", values.Select(Format)));
    }

    static string Format(object value)
    {
        IEnumerable list = value as IEnumerable;
        // Strings are excluded because they are IEnumerable of char; any other sequence prints as
        // its items joined in brackets, e.g. "[a; b]".
        return value == null ? "null" : list != null && !(value is string)
            ? "[" + string.Join("; ", list.Cast<object>()) + "]" : value.ToString();
    }

    static void Show(Transform t, string indent)
    {
        // An inactive object is skipped along with its whole subtree, so closed window contents
        // and the Prefabs holder do not appear.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        string line = indent + t.gameObject.name;
        // Each Text adds its quoted text and each Image adds its sprite name, in component order.
        foreach (UnityEngine.UI.Text text in t.gameObject.GetComponents<UnityEngine.UI.Text>())
        {
            line += ": \"" + text.text + "\"";
        }
        foreach (UnityEngine.UI.Image image in t.gameObject.GetComponents<UnityEngine.UI.Image>())
        {
            line += ": [" + (image.sprite != null ? image.sprite.name : "no picture") + "]";
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), indent + "  ");
        }
    }
}
