using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by NothingLogic.</summary>
    public static class LevelsNothing
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield break;
        }
    }
}
