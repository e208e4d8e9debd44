using UnityEngine;

/// <summary>
/// The car the player drives. It registers itself as the current player when it wakes.
/// </summary>
public class PlayerCar : MonoBehaviour
{
    public enum State
    {
        Drive,
        WaitForStop
    }

    public State CurrentState;

    void Awake()
    {
        PlayerProxy.Instance.CurrentPlayer.Value = this;
    }
}
