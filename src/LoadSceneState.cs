/*
 * Game state that covers switching maps. On entry it fires the load-start event, stops pathfinding
 * and shows the loading window; the map load starts only from that window's load callback. While
 * active it updates entities, effects, audio and client events each frame. Entering and leaving
 * are refused while m_IsLoading is set.
 */
using UnityEngine;
using FenteDex;
using Gm.UI;
using Common;

/// <summary>
/// 加载场景状态
/// </summary>
public class LoadSceneState : GameState
{
    /// <summary>
    /// Checked by TryEnterState and TryLeaveState to refuse transitions; LoadComplete clears it.
    /// </summary>
    private bool m_IsLoading = false;

    public LoadSceneState()
    {
        GSType = GameStateType.ELoadScene;
    }

    public override void OnUpdate(float deltaTime)
    {
        Singleton<EntityManager>.GetInstance().UpdateAllEntity(deltaTime);

        //场景中的特效更新
		Singleton<FxManager>.GetInstance().Update(deltaTime);

        Singleton<AudioManager>.GetInstance().Update(deltaTime);

        RealSingleton<ClientEventManager>.GetInstance().OnUpdate();
    }

    public override void OnLateUpdate(float deltaTime)
    {
        Singleton<MainGame>.GetInstance().OnLateUpdate(deltaTime);
    }
    
    public void ExitGame()
    {
    }

    public override bool TryEnterState(GameState preState)
    {
        if (m_IsLoading)
        {
            return false;
        }
        return true;
    }

    public override void EnterState(GameState preState)
    {
        // Runs first so the load-start event fires and pathfinding stops before the window or map
        // work begins.
        LoadSceneStart();

        UILoadSceneEx window = GameUIManager.instance.GetWindow(EUIWindow.PLS_LoadScene) as UILoadSceneEx;
        if (window != null)
        {
            window.EnableAudioListener(true);
        }


        // When a previous scene exists, its loaded flag is reset before the new map starts
        // loading.
        if (SceneManager.GetInstance().mScene != null)
        {
            SceneManager.GetInstance().mSceneLoaded = false;
        }

        GameUIManager.instance.ShowWindow(EUIWindow.PLS_LoadScene, true, OnUILoadSceneEnable);
        Singleton<GameClient>.GetInstance().GetNetManager().SetCheckConnection(true);
     
        // On very low quality devices, audio is forced to pause when the target map is listed in
        // MustPauseMaps.
        if (HardWareQuality.IsVeryLowQuality())
        {
            bool result = PauseAudio(Singleton<GameClient>.GetInstance().MapID);
            Singleton<AudioManager>.GetInstance().AudioMustPause = result;
        }

    }

    private void LoadSceneStart()
    {
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELoadSceneStar);
        RealSingleton<ClientEventManager>.GetInstance().ImmediatelyActiveEvent(e);

        //换地图停止寻路  处于切换地图期间  不保留寻路状态
        AIController.GetInstance().StopWithoutBreakMaps();

        UserController.ScenceChanging = true;
    }
    public void OnUILoadSceneEnable(AssetCollectDepEx assetDep)
    {
        LoadScene(Singleton<GameClient>.GetInstance().MapID);
    }

    public override bool TryLeaveState(GameState nextState)
    {
        if (m_IsLoading)
        {
            return false;
        }
        return true;
    }

    public override void LeaveState(GameState nextState)
    {
        GameUIManager.instance.ShowWindow(EUIWindow.PLS_LoadScene, false);
    }

    /// <summary>
    /// Linear scan of MustPauseMaps; a null list means no map pauses audio.
    /// </summary>
    private bool PauseAudio(int mapID)
    {
        if (xyjClient.Setting.MustPauseMaps == null)
        {
            return false;
        }
        for (int i = 0; i < xyjClient.Setting.MustPauseMaps.Count;i++)
        {
            if(mapID == xyjClient.Setting.MustPauseMaps[i])
            {
                return true;
            }
        }
        return false;
    }

    public void LoadScene(ushort mapID)
    {
        SceneManager.GetInstance().LoadScene(mapID);
    }

    private void LoadComplete()
    {
        m_IsLoading = false;
    }
}
