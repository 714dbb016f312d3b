/*
 * Game state for character selection. EnterState registers a handler for the select-character
 * event and LeaveState removes it. While registered, the handler checks the chosen slot against
 * the client's character summaries and asks the server to start play with the given job id. Each
 * frame it ticks the effects and audio managers.
 */
using System;
using UnityEngine;

using FenteDex;

using T3MsgHandle;

using ZenraLix;
using T3StringManager;

using Common;

public class ChrSelectState : GameState
{
    public ChrSelectState()
    {
        this.GSType = GameStateType.EChrSelect;
    }

    public void EnterChrSelect(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        Int32 index = 0;
        Int32 jobId = 0;
        // Parameter 0 is read as the slot index passed to GetCharSummary, and parameter 1 as the
        // job id sent to the server.
        eve.GetParameterInt32(ref index, 0);
        eve.GetParameterInt32(ref jobId, 1);

        CharSummary charSummary = Singleton<GameClient>.GetInstance().GetCharSummary(index);
        if (charSummary == null)
        {
            return;
        }

        // The job id is narrowed to a byte in C#'s default unchecked context, so values above 255
        // wrap; for example, 300 becomes 44.
        MsgClient.SendStartPlay((byte)jobId);
    }

    public override void OnUpdate(float deltaTime)
    {
        // 播放角色选择特效
        Singleton<FxManager>.GetInstance().Update(deltaTime);

        // 播放角色选择声音
        Singleton<AudioManager>.GetInstance().Update(deltaTime);
    }

    public void ExitGame()
    {
    }

    public void OnUserChars()
    {
    }

    public override bool TryEnterState(GameState preState)
    {
        return true;
    }

    public override void EnterState(GameState preState)
    {
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESelectChar, new ClientEventManager.VoidDelegate(EnterChrSelect));
        // When the manager reports existing characters, setup stops here, so the panel's audio
        // listener and the connection check are left as they were.
        if (Singleton<GameStateManager>.GetInstance().m_bHasChars == true)
        {
            return;
        }

        GameUIPanelBase gameUIPanelBase = GameUIManager.instance.GetWindow("PCP_CharSelect");
        if (gameUIPanelBase != null)
        {
            gameUIPanelBase.EnableAudioListener(true);
        }

        Singleton<GameClient>.GetInstance().GetNetManager().SetCheckConnection(true);
    }

    public override bool TryLeaveState(GameState nextState)
    {
        return true;
    }

    public override void LeaveState(GameState nextState)
    {
        // 关闭UI的AudioListener
        GameUIPanelBase gameUIPanelBase = GameUIManager.instance.GetWindow("PCP_CharSelect");
        if (gameUIPanelBase != null)
        {
            gameUIPanelBase.EnableAudioListener(false);
        }
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESelectChar, new ClientEventManager.VoidDelegate(EnterChrSelect));
    }
}
