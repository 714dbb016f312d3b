using FenteDex;

/// <summary>The state of playing in the world: MainGame runs each frame.</summary>
public class MainGameState : GameState
{
    public MainGameState()
    {
        GSType = GameStateType.EMainGame;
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
        Singleton<MainGame>.GetInstance().OnInit(!GameStateManager.mIsEnter);
        GameStateManager.mIsEnter = true;
    }

    public override void LeaveState(GameState nextState)
    {
        Singleton<MainGame>.GetInstance().OnExit();
    }

    public override void OnUpdate(float deltaTime)
    {
        Singleton<MainGame>.GetInstance().OnUpdate(deltaTime);
    }

    public override void OnLateUpdate(float deltaTime)
    {
        Singleton<MainGame>.GetInstance().OnLateUpdate(deltaTime);
    }
}
