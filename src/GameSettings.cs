/// <summary>
/// Game balance values, kept as plain defaults.
/// </summary>
public class GameSettings
{
    public static GameSettings Instance { get; } = new GameSettings();

    /// <summary>
    /// Percentage chance, from 0 to 100, that the jet is armed for a run.
    /// </summary>
    public float JetOnSky = 50;
    public int MinutesBetweenDailyReward = 60;
    public float RewardMultiply = 1;
}
