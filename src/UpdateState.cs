/// <summary>
/// The state of checking the chosen server's data version again (from login); the update ends
/// in the login state.
/// </summary>
public class UpdateState : GameState
{
    public UpdateState()
    {
        GSType = GameStateType.EGameUpdate;
    }

    public override bool TryEnterState(GameState preState)
    {
        return true;
    }

    public override bool TryLeaveState(GameState nextState)
    {
        return true;
    }

    public override void EnterState(GameState preState)
    {
        UpdateControllerEx.instance.StartUpdate();
    }

    public override void LeaveState(GameState nextState)
    {
    }

    public override void OnUpdate(float deltaTime)
    {
    }
}
