// Stand-in for the EasingFunction helper: ease curves from start to end at progress value (0 to 1).
using System;

public static class EasingFunction
{
    public static float EaseInExpo(float start, float end, float value)
    {
        if (value <= 0f) return start;
        return (end - start) * MathF.Pow(2f, 10f * (value - 1f)) + start;
    }

    public static float EaseInCubic(float start, float end, float value)
    {
        return (end - start) * value * value * value + start;
    }
}
