namespace MoreMountains.NiceVibrations
{
/// A list of all the available haptic types you can use
public enum HapticTypes
{
    Selection,
    Success,
    Warning,
    Failure,
    LightImpact,
    MediumImpact,
    HeavyImpact
}
}
