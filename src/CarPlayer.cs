/*
 * Player car that turns its input bindings on and off with the object's enabled state. Each frame
 * it keeps the camera on itself, at start it registers with StatsManager, and when it dies it adds
 * the game-over state.
 */
using RENSARIO.Input;
using UnityEngine;
using UnityEngine.InputSystem;

public class CarPlayer : CarBase
{
    public InputActionAssigner<CarPlayer> inputActions;

    public GameState.GameStateScriptableObject gameoverState;

    public override void OnEnable()
    {
        base.OnEnable();
        ToggleInput(true);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ToggleInput(false);
    }

    public void ToggleInput(bool value)
    {
        if (value)
        {
            inputActions.Enable(this);
        }
        else
        {
            inputActions.Disable();
        }
    }

    protected override void Start()
    {
        base.Start();
        carControl.SetSpeed(1);
        StatsManager.Instance.AddCar(this);
    }

    protected override void Update()
    {
        base.Update();
        if (CameraFollow.Instance)
        {
            // This is set every frame, not once, so the camera still picks up this car whenever
            // CameraFollow.Instance exists.
            CameraFollow.Instance.SetTarget(transform);
        }
    }

    public void OnDie()
    {
        GameState.GameStateController.Instance.AddGameState(gameoverState);
    }

    public void Steering(InputAction.CallbackContext context)
    {
        // Only the horizontal axis of the 2D input drives steering, and the vertical part is
        // ignored.
        var x = context.ReadValue<Vector2>().x;
        carControl.SetSteering(x);
    }

}
