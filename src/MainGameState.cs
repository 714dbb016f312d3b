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

    /// <summary>The load is done: the waiting window (opened while the scene loaded) closes.</summary>
    public override void EnterState(GameState preState)
    {
        GameUIManager.instance.ShowWindow("PLd_Loading", false);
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
