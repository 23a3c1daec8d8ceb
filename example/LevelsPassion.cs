using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The levels run by PassionLogic.</summary>
    public static class LevelsPassion
    {
        public static IEnumerable<GameLevel> Build()
        {
            var level2 = Levels.Level(2);
            Fill.Refs(level2.gameObject.AddComponent<PassionLogic>());
            yield return level2;
        }
    }
}
