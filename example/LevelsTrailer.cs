using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The trailer levels 106-108, run by TrailerLogic.</summary>
    public static class LevelsTrailer
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield break;
        }
    }
}
