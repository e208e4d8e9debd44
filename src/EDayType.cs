/// <summary>
/// A calendar day's state; Scene picks each day colour by this number.
/// </summary>
public enum EDayType
{
    Collected,
    Current,
    ToCollect
}
