// Starts the game on the engine stand-in: loads "Title", then reads commands from stdin, one a
// line, until the input ends (see README.md and shared/SCENES.md).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>The Text objects that the scenes hold, in the order show prints them.</summary>
    static readonly string[] texts = { "HighScore", "Score", "CountDown", "GameOverScore", "Continue", "Retry", "ToTitle" };

    public static void Main()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line, Console.Out);
    }

    public static void Run(string line, TextWriter output)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        GameObject Named() => GameObject.Find(words[1]) ?? throw new ArgumentException("no active object " + words[1]);
        try
        {
            switch (words[0])
            {
                case "frames": Engine.Frames(int.Parse(words[1])); break;
                case "press":
                case "move": Engine.Mouse(Number(1), Number(2), true); break;
                case "release": Engine.Mouse(Input.mousePosition.x, Input.mousePosition.y, false); break;
                case "fire": Engine.ReleaseButton("Fire1"); break;
                case "click": Named().GetComponent<Button>().onClick.Invoke(); break;
                case "slide":
                    var bar = Named().GetComponent<Scrollbar>();
                    bar.value = Number(2);
                    bar.onValueChanged.Invoke();
                    break;
                case "show": Show(output); break;
                default: throw new ArgumentException("unknown command");
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            output.WriteLine(line + ": " + e.Message);
        }
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene: " + Engine.SceneName);
        output.WriteLine("timeScale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        var hero = GameObject.Find("Player");
        if (hero != null) output.WriteLine("hero: " + hero.transform.position);
        foreach (var name in texts)
        {
            var text = GameObject.Find(name)?.GetComponent<Text>();
            if (text != null) output.WriteLine(name + ": " + text.text);
        }
        var gauge = GameObject.Find("Gauge");
        if (gauge != null) output.WriteLine("gauge: " + gauge.GetComponent<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        var music = BGMManager.GetInstance().MainAudioSource;
        output.WriteLine("bgm: " + music.clip?.name + " volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture));
        var lines = GameObject.Find("LineObjects");
        if (lines != null) output.WriteLine("lines: " + lines.transform.childCount);
    }
}
