// Test helpers: the scenes as example/ builds them, on the engine stand-in, one process for all.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    static Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "runner-tests-" + Environment.ProcessId + ".txt"));
        Scenes.Register();
    }

    /// <summary>Loads a scene with time running and the mouse let go, and runs its first frame.</summary>
    public static void Load(string scene)
    {
        Engine.Mouse(0, 0, false);
        Engine.Frame();
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>What the example's show command prints.</summary>
    public static string Show()
    {
        var output = new StringWriter();
        Program.Run("show", output);
        return output.ToString();
    }
}
