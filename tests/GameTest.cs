using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new player on the example's Menu scene and types its commands.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Levels.level = 1;
        Levels.selectedGun = 1;
        Levels.returnLevelSelectDialog = false;
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", 0);
        Scenes.Register();
        SceneManager.LoadScene("Menu");
    }

    // Runs the commands as the example does and returns what they printed.
    protected static string Run(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var line in lines)
            {
                Commands.Run(line);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static GameObject Find(string path) => Engine.Find(path);

    protected static bool Active(string path) => Engine.Find(path).activeSelf;

    protected static T Get<T>(string path) => Engine.Find(path).GetComponent<T>();
}
