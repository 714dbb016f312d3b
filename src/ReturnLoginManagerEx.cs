using Common;
using FenteDex;
using T3MsgHandle;

/// <summary>
/// Takes the user from the game back to the login window, or back into the game after logging in
/// again inside the scene (IsReLoginInScence).
/// </summary>
public class ReturnLoginManagerEx : Singleton<ReturnLoginManagerEx>
{
    public bool IsReLoginInScence;

    /// <summary>
    /// Closes the connection, hides the session's windows, lets the windows and managers drop the
    /// session, and enters the login state, which shows the login window.
    /// </summary>
    public void RequestReturn2Login()
    {
        RemoveLoadingTimeOutEvent();
        GameUIManager.instance.HideAllActivePanel();
        Singleton<GameClient>.GetInstance().GetNetManager().DisconnectServer((int)ZenraLix.NetManager.DisconnectType.LogOut);
        Singleton<MainGame>.GetInstance().ReturnLogin();
        T3MemoryManager.GetInstance().ClearSysData();
        // After the clear, which drops the queued events, so the windows and managers get it.
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEReturnLogin);
        Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELogin);
    }

    /// <summary>
    /// Logging in again inside the scene took too long: back to login.
    /// </summary>
    public void OnLoadingTimeOut(ClientEvent eve)
    {
        RequestReturn2Login();
    }

    public void RemoveLoadingTimeOutEvent()
    {
        IsReLoginInScence = false;
        GameUIManager.instance.ShowLoadingWindow(LoadingWord.Loading, false);
    }

    /// <summary>
    /// The login again inside the scene is done: the game goes on where it was.
    /// </summary>
    public void RestartLoginEnd()
    {
        RemoveLoadingTimeOutEvent();
        Singleton<GameClient>.GetInstance().GetNetManager().SetCheckConnection(true);
        MsgClient.LoadNewSceneComplete();
    }
}
