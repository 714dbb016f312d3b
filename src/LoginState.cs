/*
 * Game state for the login screen. Each frame it updates the HTTP accessor, and it updates audio
 * only on the main client. Entering starts an automatic login for robots and otherwise shows the
 * login window; it also turns off connection checking and clears the client. The first time the
 * state is left, it hides the window and sets mIsLogin.
 */
using FenteDex;
using UnityEngine;
using Gm.UI;

/// <summary>
/// 登陆状态
/// </summary>
public class LoginState : GameState
{
    public LoginState()
    {
        GSType = GameStateType.ELogin;
    }

    public override void OnUpdate(float deltaTime)
    {
        Singleton<HttpAccessor>.GetInstance().OnUpdate(deltaTime);

        if (Global.IsMainClient())
            Singleton<AudioManager>.GetInstance().Update(deltaTime);
    }

    public override bool TryEnterState(GameState preState)
    {
        return true;
    }

    public override void EnterState(GameState preState)
    {
        if (Global.IsRobot())
        {
            AutoLogin();
        }
        else if (!Singleton<GameClient>.GetInstance().mIsLogin)
        {
            GameUIManager.instance.ShowWindow(EUIWindow.PLo_Login, true);
        }
        else
        {
            GameUIManager.instance.ShowWindow(EUIWindow.PLo_Login, true);
        }

        // Runs after the branch on mIsLogin, so that branch sees the flag before Clear is called.
        Singleton<GameClient>.GetInstance().GetNetManager().SetCheckConnection(false);
        Singleton<GameClient>.GetInstance().Clear();
    }

    public override bool TryLeaveState(GameState nextState)
    {
        return true;
    }

    public override void LeaveState(GameState nextState)
    {
        // Only the first exit hides the login window. Setting mIsLogin makes later exits leave the
        // window as it is.
        if (!Singleton<GameClient>.GetInstance().mIsLogin)
        {
            GameUIManager.instance.ShowWindow(EUIWindow.PLo_Login, false);

            Singleton<GameClient>.GetInstance().mIsLogin = true;
        }
    }

    private void AutoLogin()
    {
        Singleton<LoginManager>.GetInstance().AutoLogin();
    }
}
