using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>The trailer levels 106-108, run by TrailerLogic: seven strands in the middle, shown and
    /// plucked one after another by the script, then the title.</summary>
    public static class LevelsTrailer
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield return Trailer(106);
            yield return Trailer(107);
            yield return Trailer(108);
        }

        static GameLevel Trailer(int id)
        {
            var level = Levels.Level(id);
            var trailer = level.gameObject.AddComponent<TrailerLogic>();
            trailer.RootNodes = Enumerable.Range(0, 7).Select(i => Levels.Strand(level, "TrailerStrand" + i, 0f, activateOnInitialized: false)).ToList();
            trailer.EmotionAudioClips = Enumerable.Range(0, 6).Select(i => new AudioClip { name = "Emotion" + i, length = 1f }).ToList();
            Fill.Refs(trailer);
            trailer.GameTitle.SetActive(false);
            var clear = new Color(1f, 1f, 1f, 0f);
            trailer.GameDescriptionText.color = trailer.DateText.color = trailer.AppStore1.color = trailer.AppStore2.color = clear;
            return level;
        }
    }
}
