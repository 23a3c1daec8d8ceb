using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the example program joins it (its scene, its levels), driven frame by frame on the
/// simulated clock, with touches given in world units.
/// </summary>
public class Play
{
    public GameplayManager Manager;
    public readonly string PrefsFolder;

    /// <summary>Launches the game. levelBeated sets the saved progress (LevelBeated and NewestLevelPlayed);
    /// a returning player has seen the intro.</summary>
    public Play(int levelBeated = 0, bool returning = true)
    {
        PrefsFolder = Path.Combine(Path.GetTempPath(), "pluck-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(PrefsFolder);
        var prefs = new List<string>();
        if (returning) prefs.Add("PlayedIntro=1");
        if (levelBeated > 0) prefs.AddRange(new[] { "LevelBeated=" + levelBeated, "NewestLevelPlayed=" + levelBeated });
        File.WriteAllLines(Path.Combine(PrefsFolder, "playerprefs.txt"), prefs);
        UnityEngine.Random.InitState(7);
        Debug.Output = TextWriter.Null;
        Manager = Scene.Load(DataPath, PrefsFolder);
    }

    /// <summary>Quits and launches the game again on the same saved prefs.</summary>
    public Play Relaunch()
    {
        Manager = Scene.Load(DataPath, PrefsFolder);
        return this;
    }

    static string DataPath
    {
        get
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "src", "AutoLocalizationFile.csv"))) return Path.Combine(dir.FullName, "src");
            throw new DirectoryNotFoundException("src/");
        }
    }

    public GameLevel Level => Manager.CurrentGameLevel;

    public void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Launches a returning player to the menu (level 0, strands up).</summary>
    public Play ToMenu()
    {
        Wait(9f);
        return this;
    }

    /// <summary>Launches to the menu and starts the level there.</summary>
    public static Play AtLevel(int id, int levelBeated = 0)
    {
        var play = new Play(levelBeated).ToMenu();
        play.StartLevel(id);
        return play;
    }

    /// <summary>From the menu, starts a level as the level selection panel does, and lets it begin.</summary>
    public GameLevel StartLevel(int id, float settle = 3f)
    {
        Manager.StartLevelLevelSelection(id);
        Wait(settle);
        return Level;
    }

    /// <summary>From the menu, plucks the play strand and lets the story start its next level.</summary>
    public GameLevel ContinueStory(float settle = 11f)
    {
        Pluck(Logic<IntroLogic>().MenuPlayNode);
        Wait(settle);
        return Level;
    }

    /// <summary>Runs until the sharing window's buttons are up, for at most seconds.</summary>
    public void WaitForSharingWindow(float seconds = 15f)
    {
        for (var t = 0f; t < seconds && !Manager.ScreenshootButton.interactable; t += 0.5f) Wait(0.5f);
    }

    public T Logic<T>() where T : Component => Level.GetComponent<T>();

    /// <summary>The text of a key in the current language.</summary>
    public static string Text(string key) => AutoLocalization.LocalizationData.Entity.GetLocalizedText(key);

    public FurRootNode Strand(string name) => Level.GetComponentsInChildren<FurRootNode>(true).First(s => s.gameObject.name == name);

    public static Vector2 ScreenPoint(Vector3 world)
    {
        var p = Camera.main.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    /// <summary>Puts two fingers on either side of a strand's node, holds them a moment, drags them
    /// distance world units along direction (the strand's growth by default) over seconds, and lifts them.</summary>
    public void Pluck(FurRootNode strand, int node = 3, float distance = 10f, float seconds = 0.5f, Vector2? direction = null)
    {
        var c = (Vector2)strand.ChildrenNodes[node].transform.position;
        Vector2 a = c + new Vector2(-0.6f, 0.6f), b = c + new Vector2(0.6f, -0.6f);
        var dir = (direction ?? strand.GrowDirection).normalized;
        Drag(new[] { a, b }, dir * distance, seconds);
    }

    /// <summary>Fingers down at the world points, held 0.1 s, dragged by offset over seconds, lifted.</summary>
    public void Drag(Vector2[] fingers, Vector2 offset, float seconds)
    {
        Input.SetFingers(fingers.Select(f => ScreenPoint(f)).ToArray());
        Wait(0.1f);
        var frames = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
        for (int i = 1; i <= frames; i++)
        {
            Input.SetFingers(fingers.Select(f => ScreenPoint(f + offset * (i / (float)frames))).ToArray());
            Engine.Step();
        }
        Input.SetFingers();
        Engine.Step();
    }

    /// <summary>A finger taps the object's collider.</summary>
    public void Tap(GameObject target)
    {
        Input.SetFingers(ScreenPoint(target.GetComponent<Collider2D>().bounds.center));
        Engine.Step();
        Input.SetFingers();
        Engine.Step();
    }

    /// <summary>Clicks the active, enabled and interactable button of that name; false when there is none.</summary>
    public bool Click(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name && b.enabled && b.interactable);
        if (button == null) return false;
        button.onClick.Invoke();
        Engine.Step();
        return true;
    }

    /// <summary>The value saved in the prefs file, or -1.</summary>
    public int Saved(string key)
    {
        var line = File.ReadAllLines(Path.Combine(PrefsFolder, "playerprefs.txt")).FirstOrDefault(l => l.StartsWith(key + "="));
        return line == null ? -1 : int.Parse(line.Substring(key.Length + 1));
    }
}
