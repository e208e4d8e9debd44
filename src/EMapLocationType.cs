/// <summary>
/// A world button's state; Scene picks each map colour by this number.
/// </summary>
public enum EMapLocationType
{
    Locked,
    Unlocked,
    Current
}
