using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Starts the example's scene afresh, with empty PlayerPrefs, and plays the example's commands.
/// </summary>
static class Game
{
    public static StringWriter Output;

    public static void Start(string ad = "0", Action saved = null)
    {
        PlayerPrefs.DeleteAll();
        UIControler.customsNum = 0;
        AndroidJavaObject.adType = ad;
        UnityEngine.Random.InitState(1);
        Console.SetOut(Output = new StringWriter());
        if (saved != null)
        {
            saved();
        }
        PlayScene.Setup();
        Host.LoadScene("play");
    }

    public static void Do(string commands)
    {
        foreach (string line in commands.Split('\n'))
        {
            Program.Command(line);
        }
    }

    public static GameObject Find(string name)
    {
        return Host.Objects.First(g => g.name == name);
    }

    public static int Count(string text)
    {
        return Regex.Matches(Output.ToString(), Regex.Escape(text)).Count;
    }
}
