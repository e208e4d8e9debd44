using UniRx;

/// <summary>
/// Hands the current player car to whoever follows it.
/// </summary>
public class PlayerProxy
{
    public static PlayerProxy Instance { get; } = new PlayerProxy();

    public ReactiveProperty<PlayerCar> CurrentPlayer = new ReactiveProperty<PlayerCar>();
}
