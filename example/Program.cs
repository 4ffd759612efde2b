/*
 * Runs the game scene as a console program, with no window. Main reads two flags, sets up Host,
 * builds the scene and runs one frame. It then reads stdin line by line, splits each line into
 * words and hands them to Run. Run either waits in real time, injects touches, clicks an object
 * and calls a method on it, or prints the object tree. Each touch or click is followed by one
 * frame of Step, so its effects are visible to the next command. Errors from a command are printed
 * and the loop goes on, and only "quit" or end of input stops it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Console host: builds the scene, runs frames and feeds touches and clicks typed on stdin.
/// </summary>
public static class Program
{
    /// <summary>
    /// One thirtieth of a second: the frame length run after startup and after each touch or click.
    /// </summary>
    const float Step = 1f / 30f;

    /// <summary>How many of each source's played sounds show has printed.</summary>
    static readonly Dictionary<AudioSource, int> shownSounds = new Dictionary<AudioSource, int>();

    /// <summary>
    /// Printed for an unknown command. It is also the message of the ArgumentException thrown for a
    /// missing or unparsable number.
    /// </summary>
    const string Usage = "commands: wait S | down X Y | move X Y | up X Y | tap X Y | click PATH [METHOD [ARG]] | show [PATH] | quit";

    public static void Main(string[] args)
    {
        // Defaults used when no flag is given. A "--prefs" with nothing after it is ignored
        // because of the i + 1 check, and when the flag is repeated the last value wins.
        string prefs = "playerprefs.txt";
        bool android = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                // The pre-increment consumes the value, so a path such as "--android" is not read
                // again as a flag.
                prefs = args[++i];
            }
            else if (args[i] == "--android")
            {
                android = true;
            }
        }

        Host.Reset();
        Host.Log = Console.WriteLine;
        Host.PrefsFile = prefs;
        SceneBuilder.Build(android);
        // One frame before any command is read, so the freshly built scene has run once before the
        // first input arrives.
        Host.Frame(Step);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator array splits on whitespace, and RemoveEmptyEntries drops the gaps
            // between repeated spaces, so a blank line yields no words and is skipped.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                // Methods called through MethodInfo.Invoke have their exceptions wrapped in
                // TargetInvocationException, so the inner exception is unwrapped. Only an exact
                // ArgumentException, the kind this class throws for bad input, prints just its
                // message; anything else, subclasses included, prints in full with its stack
                // trace.
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine("error: " + (inner.GetType() == typeof(ArgumentException) ? inner.Message : inner.ToString()));
            }
        }
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Host.Run(Number(words, 1), realTime: true);
                break;
            case "down":
                Touch(TouchPhase.Began, words);
                break;
            case "move":
                Touch(TouchPhase.Moved, words);
                break;
            case "up":
                Touch(TouchPhase.Ended, words);
                break;
            case "tap":
                // A tap is two touches at the same point, Began and then Ended, so it runs two
                // frames.
                Touch(TouchPhase.Began, words);
                Touch(TouchPhase.Ended, words);
                break;
            case "click":
                Click(words);
                break;
            case "show":
                if (words.Length > 1)
                {
                    Show(Find(words[1]), 0);
                }
                else
                {
                    // Without a path every root is printed except the template root named
                    // "Prefabs" and any destroyed root.
                    foreach (GameObject root in Host.Roots.Where(r => r != null && r.name != "Prefabs"))
                    {
                        Show(root, 0);
                    }
                }
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }

    static float Number(string[] words, int index)
    {
        float value;
        // Invariant culture makes "0.5" parse the same whatever the machine's locale; a missing
        // word fails the same way as a non-number.
        if (words.Length <= index || !float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            throw new ArgumentException(Usage);
        }
        return value;
    }

    static GameObject Find(string path)
    {
        GameObject go = Host.Find(path);
        if (go == null)
        {
            throw new ArgumentException("no object " + path);
        }
        return go;
    }

    static void Touch(TouchPhase phase, string[] words)
    {
        Host.Touch(phase, new Vector2(Number(words, 1), Number(words, 2)));
        Host.Frame(Step);
    }

    /// <summary>
    /// A press on the object, then METHOD as the button's wired call would run it: on the object,
    /// else on its parents, else on any active object.
    /// </summary>
    static void Click(string[] words)
    {
        GameObject go = Find(words.Length > 1 ? words[1] : "");
        Host.PointerClick(go);
        if (words.Length > 2)
        {
            string name = words[2];
            string arg = words.Length > 3 ? words[3] : null;
            MethodInfo method = null;
            Component target = null;
            // Searches the clicked object first and then each parent, without looking at children,
            // and stops at the first component that has the method.
            for (Transform t = go.transform; t != null && method == null; t = t.parent)
            {
                target = Owner(t.gameObject, name, false, out method);
            }
            // Only when the object and its parents have no match is each active root searched,
            // children included; the first root in Host.Roots order that yields a match wins.
            foreach (GameObject root in Host.Roots)
            {
                if (method == null && root != null && root.activeInHierarchy)
                {
                    target = Owner(root, name, true, out method);
                }
            }
            if (method == null)
            {
                throw new ArgumentException("no method " + name);
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                // Only the first parameter receives ARG. An object parameter takes the raw string;
                // any other type is converted, so "3" becomes int 3 for an int parameter. If the
                // method takes no parameters, ARG is ignored.
                if (i == 0 && arg != null)
                {
                    values[i] = type == typeof(object) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Parameters without ARG get their declared default, or else default(T) for
                    // value types and null for reference types.
                    values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
                }
            }
            method.Invoke(target, values);
        }
        // One frame after the press and the call, so their results settle before the next command.
        Host.Frame(Step);
    }

    /// <summary>The first component with the method on go, or with deep also under its active children.</summary>
    static Component Owner(GameObject go, string name, bool deep, out MethodInfo method)
    {
        foreach (Component component in go.GetComponents<Component>())
        {
            // A method qualifies when at most one of its parameters lacks a default, matching the
            // single ARG that Click can pass. Components are tried in GetComponents order.
            method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => !p.HasDefaultValue) <= 1);
            if (method != null)
            {
                return component;
            }
        }
        // Reset so that the out value is null when nothing on this object matched. Children are
        // searched only when deep is set, and a child whose activeSelf is false is skipped
        // together with its whole subtree.
        method = null;
        for (int i = 0; deep && i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            Component found = child.activeSelf ? Owner(child, name, true, out method) : null;
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>One line per active object: name, local position and what it shows.</summary>
    static void Show(GameObject go, int depth)
    {
        // Indents two spaces per level of depth below the object passed in.
        StringBuilder line = new StringBuilder(new string(' ', depth * 2));
        Vector3 p = go.transform.localPosition;
        // The local position is rounded to whole numbers; under the canvas these are screen
        // pixels.
        line.Append(go.name).Append(" (").Append(Mathf.RoundToInt(p.x)).Append(", ").Append(Mathf.RoundToInt(p.y)).Append(')');
        // Only the object passed in directly can reach this branch, because the recursion below
        // visits only active children.
        if (!go.activeSelf)
        {
            Console.WriteLine(line.Append(" inactive"));
            return;
        }
        Text text = go.GetComponent<Text>();
        TextMeshPro tmp = go.GetComponent<TextMeshPro>();
        Image image = go.GetComponent<Image>();
        Animation animation = go.GetComponent<Animation>();
        AudioSource audio = go.GetComponent<AudioSource>();
        if (text != null)
        {
            line.Append(" text=\"").Append(text.text).Append('"');
        }
        if (tmp != null)
        {
            line.Append(" text=\"").Append(tmp.text).Append('"');
        }
        if (image != null && image.sprite != null)
        {
            line.Append(" sprite=").Append(image.sprite.name);
        }
        // The color is printed only when it differs from white, the usual Image default.
        if (image != null && !image.color.Equals(Color.white))
        {
            line.Append(" color=").Append(image.color);
        }
        if (animation != null && animation.playing != null)
        {
            line.Append(" playing=").Append(animation.playing);
        }
        if (audio != null && audio.clip != null)
        {
            line.Append(" audio=").Append(audio.clip.name).Append(audio.mute ? " muted" : "");
        }
        if (audio != null)
        {
            int shown;
            shownSounds.TryGetValue(audio, out shown);
            // Prints only the sounds played since this source was last shown, then records the
            // count so they are not repeated.
            if (audio.played.Count > shown)
            {
                line.Append(" played=").Append(string.Join(",", audio.played.Skip(shown)));
            }
            shownSounds[audio] = audio.played.Count;
        }
        Console.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                Show(child, depth + 1);
            }
        }
    }
}
