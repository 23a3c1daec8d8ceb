using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by SadLogic.</summary>
    public static class LevelsSad
    {
        public static IEnumerable<GameLevel> Build()
        {
            yield break;
        }
    }
}
