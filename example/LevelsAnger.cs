using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by AngerLogic.</summary>
    public static class LevelsAnger
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield break;
        }
    }
}
