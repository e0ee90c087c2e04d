/*
 * Drives the game from text. Main reads option pairs, opens the prefs file, builds the resources,
 * loads "play", and then passes each standard-input line to Command until end of input, when the
 * prefs are saved. Command drops anything after '#' and splits the rest on spaces. It then waits a
 * number of frames, taps, holds the joystick, types a name, clicks a button or method, or prints
 * the screen. Objects are found by name in creation order. A click reaches a handler either
 * through PlayScene.buttons or by reflection on the object and its components.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scene "play", runs its frames and takes a player's commands,
/// one a line on standard input. Options: --ad TYPE, --prefs FILE, --seed N.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "arena.prefs";
        // Options come in name–value pairs. An unknown name is skipped with its value, and a last
        // name with no value is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--ad")
            {
                AndroidJavaObject.adType = args[i + 1];
            }
            else if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
            else if (args[i] == "--seed")
            {
                UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            }
        }
        // Opened before the scene is set up, so any prefs read while scripts wake come from this
        // file.
        PlayerPrefs.Open(prefs);
        PlayScene.Setup();
        Host.LoadScene("play");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
        // Prefs are written only once input ends.
        PlayerPrefs.Save();
    }

    public static void Command(string line)
    {
        // For example, "stick 1 0 # right" becomes the three words stick, 1 and 0.
        string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        switch (w[0])
        {
            case "wait":
                // Sixty frames for each second: "wait 0.5" runs 30 frames and "wait 2" runs 120.
                for (int i = 0; i < Math.Round(Number(w[1]) * 60); i++)
                {
                    Host.Frame();
                }
                break;
            case "tap":
                // The tap counts as a press only in the frame that follows, so one frame is run at
                // once.
                Host.Tap();
                Host.Frame();
                break;
            case "stick":
                // The direction stays held across later frames until another stick command; "stick
                // 0 0" lets go.
                Find("joystick").GetComponent<ETCJoystick>().direction = new Vector3(Number(w[1]), 0, Number(w[2]));
                break;
            case "type":
                // Takes the raw text after "type", so the name may contain spaces: "type Big Bob #
                // me" sets "Big Bob".
                Find("nameField").GetComponent<InputField>().text = line.Split('#')[0].Trim().Substring(4).Trim();
                break;
            case "click":
                // "click name" uses the wired button handler. "click name Method [arg]" calls a
                // method by reflection.
                if (w.Length == 2)
                {
                    if (Find(w[1]).activeInHierarchy)
                    {
                        PlayScene.buttons[w[1]]();
                    }
                }
                else
                {
                    Click(Find(w[1]), w[2], w.Length > 3 ? w[3] : null);
                }
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    static float Number(string s)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        return Host.Objects.FirstOrDefault(g => g.name == name);
    }

    // What a button's click does: the method on the object or on one of its components.
    static void Click(GameObject target, string method, string arg)
    {
        // Searches the GameObject first, then each component in order, and uses the first method
        // whose name matches and that takes one parameter if an argument was given, otherwise
        // none. A missing target leaves nothing to search.
        foreach (object o in target == null ? new object[0] : new object[] { target }.Concat(target.GetComponents<Component>()))
        {
            MethodInfo m = o.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m != null)
            {
                // The text argument is converted to the method's parameter type, so "3" becomes 3
                // for an int parameter.
                object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try
                {
                    m.Invoke(o, args);
                }
                catch (TargetInvocationException e)
                {
                    // An exception from the called method is printed, and the remaining commands
                    // still run.
                    Console.WriteLine("Error: " + e.InnerException);
                }
                return;
            }
        }
        Console.WriteLine("nothing to click");
    }

    // What the screen shows.
    static void Look()
    {
        // One line for each active child of Canvas, followed by its active descendants in
        // depth-first order.
        foreach (Transform panel in Children(GameObject.Find("Canvas").transform).Where(t => t.gameObject.activeSelf))
        {
            Console.WriteLine(Describe(panel) + " |" + string.Concat(Descendants(panel).Select(t => " " + Describe(t))));
        }
        PlayerControler p = PlayerControler.instance;
        Transform head = UIControler.instance.headParent;
        // The colour is the texture name of the body's first material. The head is the name of
        // headParent's first child, or "none".
        Console.WriteLine("player " + p.nameLabel.text + ": colour " + p.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture.name
            + ", head " + (head.childCount > 0 ? head.GetChild(0).name : "none") + ", at " + p.transform.position + ", isrun " + p.animator.GetInteger("isrun"));
        Console.WriteLine("enemies " + Manager._instance.enemyNum);
        // Host.Objects includes inactive objects, so hidden enemies are listed too.
        foreach (EnemyControl e in Host.Objects.SelectMany(g => g.GetComponents<EnemyControl>()))
        {
            Console.WriteLine("  " + e.nameLabel.text + " at " + e.transform.position);
        }
    }

    static Transform[] Children(Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
    }

    static Transform[] Descendants(Transform t)
    {
        // A child with activeSelf false is left out together with its whole subtree.
        return Children(t).Where(c => c.gameObject.activeSelf).SelectMany(c => new[] { c }.Concat(Descendants(c))).ToArray();
    }

    static string Describe(Transform t)
    {
        Text text = t.GetComponent<Text>();
        InputField field = t.GetComponent<InputField>();
        // Text shows its text and InputField its text; anything else shows only its name.
        return t.name + (text != null ? "='" + text.text + "'" : field != null ? "='" + field.text + "'" : "");
    }
}
