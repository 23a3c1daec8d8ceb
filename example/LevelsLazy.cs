using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by LazyLogic.</summary>
    public static class LevelsLazy
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield break;
        }
    }
}
