using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by HappyLogic.</summary>
    public static class LevelsHappy
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield break;
        }
    }
}
