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
        UIControler.levelNum = 0;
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

    // A match under way: the countdown has run and the enemies stand.
    public static void Match(string ad = "0")
    {
        Start(ad);
        Do("wait 0.1\nclick manager startGame 0\nwait 4.2");
    }

    public static EnemyControl[] Enemies()
    {
        return Host.Objects.SelectMany(g => g.GetComponents<EnemyControl>()).ToArray();
    }

    // Stands an enemy at a place, heading for another.
    public static EnemyControl Place(EnemyControl enemy, Vector3 at, Vector3 towards)
    {
        enemy.transform.position = at;
        enemy.pointTran.position = towards;
        return enemy;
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
