/*
 * Loads a tab-separated translation table from a file under the application's data folder into a
 * LocalizationData asset, and answers text lookups for the current language. BuildCache runs from
 * OnEnable: it calls ReadFile to fill Data from the file, then rebuilds both caches from Data.
 * Every lookup reads only CachedTranslations, so changing CurrentLanguage needs no reload.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace AutoLocalization
{
	/// <summary>
	/// Enum order is the file's column order. BuildCache maps cell x of a row to
	/// (AvailableLanguage)(x - 1), so English is the second cell after the tag, ChineseSimp the
	/// third, and so on.
	/// </summary>
	public enum AvailableLanguage
	{
		English,
		ChineseSimp,
		ChineseTrad,

		Japanese,
		Korean,

		French,
		Russian,
		Portuguese,
		Spanish,
		German,
		Danish,

		Turkish,
		Thai,
		Vietnamese,
		Finnish,
		Greek,
		Indonesian,

		Arabic,
		Swedish,
		Norwegian,

		Unused,

		// Appended after Unused so existing values keep their file columns.
		Italian,
		ChineseTw
	};

	[System.Serializable]
	public class AutomaticTranslation
	{
		public string Key;
		public List<string> Translations;

		/// <summary>
		/// Adds one empty string for each entry of the asset's AvailableLanguages list as it stands
		/// at construction. With the thirteen default entries, that gives thirteen blanks.
		/// </summary>
		public AutomaticTranslation()
		{
			Translations = new List<string>();

			for (int i = 0; i < SingletonScriptableObject<LocalizationData>.Entity.AvailableLanguages.Count; i++)
			{
				Translations.Add("");
			}
		}
	}

	[CreateAssetMenu(fileName = "LocalizationData", menuName = "AutoLocalization/LocalizationData", order = 1)]
	public class LocalizationData : SingletonScriptableObject<LocalizationData>
	{
		public AvailableLanguage CurrentLanguage = AvailableLanguage.English;
		public List<AvailableLanguage> AvailableLanguages = new List<AvailableLanguage>()
		{
			AvailableLanguage.English,
			AvailableLanguage.ChineseSimp,
			AvailableLanguage.ChineseTrad,
			AvailableLanguage.Japanese,
			AvailableLanguage.Korean,
			AvailableLanguage.Indonesian,
			AvailableLanguage.French,
			AvailableLanguage.Spanish,
			AvailableLanguage.German,
			AvailableLanguage.Portuguese,
			AvailableLanguage.Russian,
			AvailableLanguage.Turkish,
			AvailableLanguage.Thai,
		};

		public string[] AutoLocalizationFileNames = new string[]
		{
			"AutoLocalizationFile.csv"
		};

		public List<AutoLocalization.AutomaticTranslation> Translations;
		public List<Object> ExportedLocalizationFiles;

		public Dictionary<string, Dictionary<AvailableLanguage, string>> CachedTranslations;
		public List<string> CachedFlatTranslations = new List<string>();

		// Loads the text as soon as the asset is loaded or created.
		void OnEnable()
		{
			BuildCache();
		}

		public void SetLanguage(AvailableLanguage language)
		{
			CurrentLanguage = language;
		}

		/// <summary>
		/// Uses only the first tag. Unlike the string overload, a tag missing from the cache throws
		/// KeyNotFoundException instead of falling back, and an empty list gives an empty string.
		/// </summary>
		public string GetLocalizedText(List<string> tags)
		{
			if (tags.Count > 0)
			{
				return CachedTranslations[tags[0]][CurrentLanguage];
			}
			else
			{
				return "";
			}
		}

		public string[] GetAllLocalizedTexts()
		{
			List<string> result = new List<string>();

			if (CachedTranslations.Count > 0)
			{
				foreach (string key in CachedTranslations.Keys)
				{
					result.Add(CachedTranslations[key][CurrentLanguage]);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// An uncached tag comes back as itself, so an untranslated key shows its own name. A
		/// cached row with no cell for CurrentLanguage still throws from the inner lookup.
		/// </summary>
		public string GetLocalizedText(string tag)
		{
			if (CachedTranslations.ContainsKey(tag))
			{
				return CachedTranslations[tag][CurrentLanguage];
			}
			else
			{
				return tag;
			}
		}

		/// <summary>
		/// The format argument fills the {0} slot: cached text "Level {0}" with format "3" gives
		/// "Level 3". A null or empty format returns the text without calling string.Format.
		/// </summary>
		public string GetLocalizedText(string tag, string format)
		{
			if (CachedTranslations.ContainsKey(tag))
			{
				if (string.IsNullOrEmpty(format))
				{
					return CachedTranslations[tag][CurrentLanguage];
				}
				else
				{
					return string.Format(CachedTranslations[tag][CurrentLanguage], format);
				}
			}
			else
			{
				return tag;
			}
		}

		public string GetTranslationFileFullPath()
		{
			return Application.dataPath + "/" + AutoLocalizationFileNames[0];
		}

		public List<string> Columns = new List<string>();
		public List<List<string>> Data = new List<List<string>>();

		/// <summary>
		/// Splits on tabs even though the file name ends in .csv. The first line goes to Columns
		/// and is left out of Data. When the file is missing, Data is not cleared, so BuildCache
		/// rebuilds from whatever rows it already held.
		/// </summary>
		public void ReadFile(bool flat)
		{
			if (File.Exists(GetTranslationFileFullPath()))
			{
				var lines = File.ReadAllLines(GetTranslationFileFullPath());

				// Only spaces are trimmed, so empty trailing cells stay and those languages get an
				// empty text. An empty file has no lines[0] and throws here.
				Columns = lines[0].Trim(' ').Split('\t').ToList();

				Data.Clear();

				for (int i = 1; i < lines.Length; i++)
				{
					Data.Add(lines[i].Trim(' ').Split('\t').ToList());
				}
			}
			else
			{
				Debug.Log("Please Export before trying to read");
			}
		}

		public void BuildCache()
		{
			ReadFile(true);

			CachedFlatTranslations = new List<string>();

			// Flattens in row order with tag cells included: a row a, A, B followed by a row b, C
			// gives a, A, B, b, C.
			for (int y = 0; y < Data.Count; y++)
			{
				for (int x = 0; x < Data[y].Count; x++)
				{
					CachedFlatTranslations.Add(Data[y][x]);
				}
			}

			CachedTranslations = new Dictionary<string, Dictionary<AvailableLanguage, string>>();

			for (int y = 0; y < Data.Count; y++)
			{
				string tag = Data[y][0];
				// A repeated tag (or a second blank line, whose tag is empty) replaces the earlier row.
				CachedTranslations[tag] = new Dictionary<AvailableLanguage, string>();

				for (int x = 1; x < Data[y].Count; x++)
				{
					CachedTranslations[tag].Add((AvailableLanguage)(x - 1), Data[y][x]);
				}
			}
		}
	}
}
