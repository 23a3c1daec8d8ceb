/*
 * Builds a LocalizationData asset from a small tab-separated file written to a new temp folder,
 * with Application.dataPath pointed there, and checks column order, format filling and fallbacks.
 * The last test instead launches the game and checks its real data file through the shared Entity.
 */
using System.Collections.Generic;
using System.IO;
using AutoLocalization;
using UnityEngine;
using Xunit;

/// <summary>LocalizationData: the data file read into the cache when the asset loads, and its lookups.</summary>
public class LocalizationTests
{
    /// <summary>
    /// Each call uses a fresh random folder, so no test sees another test's rows. The header is
    /// always added, so each row gives key, English, ChineseSimp and ChineseTrad cells separated by
    /// tabs. dataPath is set before CreateInstance because the asset reads the file when it loads.
    /// </summary>
    static LocalizationData Load(params string[] rows)
    {
        var folder = Path.Combine(Path.GetTempPath(), "pluck-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        var lines = new List<string> { "Key\tEnglish\tChineseSimp\tChineseTrad" };
        lines.AddRange(rows);
        File.WriteAllLines(Path.Combine(folder, "AutoLocalizationFile.csv"), lines);
        Application.dataPath = folder;
        return ScriptableObject.CreateInstance<LocalizationData>();
    }

    [Fact]
    public void ColumnsFollowTheLanguageOrderAndFormatsFillTheirSlot()
    {
        var data = Load("greet\tHello {0}\tNiHao {0}\tNeiHou {0}");

        // Before any SetLanguage, the English column comes back.
        Assert.Equal("Hello {0}", data.GetLocalizedText("greet"));
        data.SetLanguage(AvailableLanguage.ChineseTrad);
        Assert.Equal("NeiHou Ann", data.GetLocalizedText("greet", "Ann"));
        // An empty argument leaves the placeholder unfilled. The list lookup returns only the
        // known first key's text.
        Assert.Equal("NeiHou {0}", data.GetLocalizedText("greet", ""));
        Assert.Equal("NeiHou {0}", data.GetLocalizedText(new List<string> { "greet", "other" }));
    }

    [Fact]
    public void UnknownTagsComeBackAsTheTagAndEmptyTrailingCellsGiveEmptyText()
    {
        var data = Load("short\tOnly English\t\t");

        Assert.Equal("no_such_key", data.GetLocalizedText("no_such_key"));
        Assert.Equal("no_such_key", data.GetLocalizedText("no_such_key", "x"));
        Assert.Equal("", data.GetLocalizedText(new List<string>()));
        data.SetLanguage(AvailableLanguage.ChineseSimp);
        Assert.Equal("", data.GetLocalizedText("short"));
    }

    [Fact]
    public void TheGamesDataFileHasEveryLanguageOfTheFontMap()
    {
        var play = new Play();
        var data = LocalizationData.Entity;
        play.Wait(1f);
        foreach (var language in play.Manager.LanguageFontMap.Keys)
        {
            data.SetLanguage(language);
            Assert.NotEqual("game_title", data.GetLocalizedText("game_title"));
        }
        data.SetLanguage(AvailableLanguage.ChineseSimp);
        Assert.Equal("拔出情绪", data.GetLocalizedText("game_title"));
    }
}
