/*
 * Drives an airplane that may appear beside the player's car and follow it while the car is high
 * up. Start subscribes to the current player and watches that car's state. When the car enters
 * WaitForStop, a random roll either arms the plane or disables it. LateUpdate then moves the armed
 * plane through Intercepting and Flyaway based on the car's height. SetState applies each
 * transition's side effects, and the Flyaway tween ends by disabling the plane.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class AirplaneManager : MonoBehaviour
{
    public enum State
    {
        Undefined,
        Disabled,
        PreArmed,
        Intercepting,
        Flyaway
    }

    [SerializeField] private GameObject airPlaneObject;
    [SerializeField] private float minimalHeight = 100;

    [SerializeField] private Vector3 pointOffset = new Vector3(-30, -10, 20);
    [SerializeField] private float lerpSpeedTrack = 10;
    
    private PlayerCar currentPlayer;
    private Vector3 iVelocity;
    /// <summary>
    /// Starts as Undefined, the enum default, so the first SetState call always applies.
    /// </summary>
    State currentState;

    void Start()
    {
        airPlaneObject.SetActive(false);
        PlayerProxy.Instance.CurrentPlayer.Subscribe(player =>
        {
            currentPlayer = player;
            if (currentPlayer != null)
            {
                // The subscription is bound to the car's GameObject and ends when that object is
                // destroyed; each new player gets its own subscription.
                currentPlayer.ObserveEveryValueChanged(s => s.CurrentState)
                    .Subscribe(PlayerChangeState)
                    .AddTo(currentPlayer.gameObject);
            }
        });
    }
    
    private void PlayerChangeState(PlayerCar.State newState)
    {
        switch (newState)
        {
            case PlayerCar.State.WaitForStop:
                // JetOnSky acts as a percentage: with 30, a roll in 0..100 passes about 30 times
                // in 100.
                var mustShow = UnityEngine.Random.Range(0, 100f) <= GameSettings.Instance.JetOnSky;
                if (mustShow)
                {
                    SetState(State.PreArmed);
                }
                else
                {
                    SetState(State.Disabled);
                }
                break;
        }
    }
    
    private void SetState(State newState)
    {
        // Repeated requests for the current state are ignored, so side effects such as starting
        // the flyaway tween run once per transition.
        if (currentState == newState)
        {
            return;
        }
        switch (newState)
        {
            case State.Intercepting:
                airPlaneObject.SetActive(true);
                break;
            case State.Flyaway:
                var pos = airPlaneObject.transform.position;
                // Moves the plane 100 units along Z over 3 seconds, then hides it through
                // Disabled.
                airPlaneObject.transform.DOMoveZ(pos.z + 100, 3f).OnComplete(() =>
                 {
                     SetState(State.Disabled);
                 });
                break;
            case State.Disabled:
                airPlaneObject.SetActive(false);
                break;
        }

        currentState = newState;
    }

    private void LateUpdate()
    {
        if (currentPlayer == null)
        {
            return;
        }
        switch (currentState)
        {
            // Only PreArmed and Intercepting react here; during Flyaway the tween alone moves the
            // plane.
            case State.PreArmed:
                if (currentPlayer.transform.position.y > minimalHeight)
                {
                    SetState(State.Intercepting);
                }
                break;
            case State.Intercepting:
                DoIntercepting();
                if (currentPlayer.transform.position.y < minimalHeight)
                {
                    SetState(State.Flyaway);
                }
                break;
        }
    }

    private void DoIntercepting()
    {
        var point = currentPlayer.transform.position + pointOffset;
        var magn = (airPlaneObject.transform.position - point).magnitude;

        // Beyond 1.5 units the plane closes a share of the gap each frame, for example 10 × 0.016
        // = 0.16 of it; closer than that it snaps onto the point.
        if (magn > 1.5f)
        {
            airPlaneObject.transform.position = Vector3.Lerp(airPlaneObject.transform.position, point, 
                lerpSpeedTrack * Time.smoothDeltaTime);
        }
        else
        {
            airPlaneObject.transform.position = Vector3.Lerp(airPlaneObject.transform.position, point, 
                1f);
        }
    }
}
