/*
 * Checks that GameConstant.GetLevelNameById puts level ids into their level-type bands, including
 * the ids on either side of a band edge, and that both theme colour lookups accept each type
 * without throwing.
 */
using Xunit;

public class GameConstantTests
{
    /// <summary>
    /// Each InlineData row is one run; Procrastination3LevelId must land in the Laziness band
    /// whatever its value is.
    /// </summary>
    [Theory]
    [InlineData(0, GameLevel.GameLevelType.Intro)]
    [InlineData(100, GameLevel.GameLevelType.Passion)]
    [InlineData(101, GameLevel.GameLevelType.Joyful)]
    [InlineData(300, GameLevel.GameLevelType.Laziness)]
    [InlineData(GameConstant.Procrastination3LevelId, GameLevel.GameLevelType.Laziness)]
    [InlineData(301, GameLevel.GameLevelType.Anger)]
    [InlineData(500, GameLevel.GameLevelType.Sad)]
    [InlineData(600, GameLevel.GameLevelType.Nothing)]
    [InlineData(700, GameLevel.GameLevelType.None)]
    [InlineData(1000, GameLevel.GameLevelType.Grateful)]
    public void LevelBands(int id, GameLevel.GameLevelType type)
    {
        Assert.Equal(type, GameConstant.GetLevelNameById(id));
        // Every band has a theme colour, None included.
        GameConstant.GetThemeBgColor(type);
        GameConstant.GetThemeTextColor(type);
    }
}
