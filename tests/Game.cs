// Test helpers: the scenes as example/ builds them, on the engine stand-in, one process for all.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "runner-tests-" + Environment.ProcessId + ".txt");

    static Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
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

    public static void Frames(int count) => Engine.Frames(count);

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static GameObject Hero => GameObject.Find("Player");

    /// <summary>Holds the hero still at (x, 0) through its own game-over flag.</summary>
    public static void Freeze(float x)
    {
        Hero.GetComponent<Player>().GameOver = true;
        Hero.transform.position = new Vector3(x, 0, 0);
        Hero.GetComponent<Rigidbody2D>().MovePosition(new Vector2(x, 0));
    }

    /// <summary>Removes the course that the scene generated, so a test lays its own.</summary>
    public static void Clear()
    {
        foreach (var name in new[] { "GroundObjects", "ItemObjects" })
        {
            foreach (var child in Children(name)) UnityEngine.Object.DestroyImmediate(child.gameObject);
        }
    }

    public static GameObject Spawn(string path, float x, float y) =>
        (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), new Vector3(x, y, 0), Quaternion.identity, null);

    /// <summary>What PlayerPrefs.Save last wrote.</summary>
    public static string SavedPrefs => File.ReadAllText(prefs);

    /// <summary>Whether SEManager's audio source at that index is playing.</summary>
    public static bool Playing(int source) => SEManager.GetInstance().GetComponents<AudioSource>()[source].isPlaying;

    public static Transform[] Children(string name)
    {
        var parent = GameObject.Find(name).transform;
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();
    }

    public static Transform[] Lines => Children("LineObjects");

    /// <summary>The mouse over the world point (x, y) as the main camera shows it now.</summary>
    public static void Mouse(float x, float y, bool held)
    {
        var camera = Camera.main;
        var c = camera.transform.position;
        float height = 2 * camera.orthographicSize, width = height * Screen.width / Screen.height;
        Engine.Mouse(((x - c.x) / width + 0.5f) * Screen.width, ((y - c.y) / height + 0.5f) * Screen.height, held);
    }

    /// <summary>Presses at finger point (x0, y), moves to x1 in the given number of frames and lets
    /// go; returns the line that was fresh before.</summary>
    public static GameObject Draw(float x0, float x1, float y, int moves)
    {
        var line = Lines.Last().gameObject;
        Mouse(x0, y, true);
        Frames(1);
        for (int i = 1; i <= moves; i++)
        {
            Mouse(x0 + (x1 - x0) * i / moves, y, true);
            Frames(1);
        }
        Mouse(x1, y, false);
        Frames(1);
        return line;
    }

    /// <summary>What the example's show command prints.</summary>
    public static string Show()
    {
        var output = new StringWriter();
        Program.Run("show", output);
        return output.ToString();
    }

    /// <summary>Runs the example's command, as its stdin would.</summary>
    public static void Run(string command) => Program.Run(command, TextWriter.Null);
}
