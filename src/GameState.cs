using UnityEngine;    

using FenteDex;


public enum GameStateType
{
    EStartLogo,         //开机动画相关
    ELoadGame,          //加载配置时候的状态
    EChrSelect,         //角色选择状态
    EChrGame,           //角色状态
    ENone,
    EGameStart,
    EGameUpdate,
    ELogin,
    ELoading,
    ELoadScene,
    EMainGame,

    EMaxType        
}
/// <summary>
/// Base state for the game state machine. GSType stays EMaxType unless a subclass sets it.
/// </summary>
public abstract class GameState
{
    protected GameStateType GSType = GameStateType.EMaxType;  

    protected GameState()
    {
    }

    public GameStateType GetStateType()
    {
        return GSType;
    }

    //the func check the resource by the resource manager and start a load progress
    //so during the next frame, we don't need to change the state
    public virtual bool TryEnterState(GameState preState)
    {
        return false;
    }
    
    public virtual bool TryLeaveState(GameState nextState)
    {
        return false;
    }

    public abstract void EnterState(GameState preState);
    public abstract void LeaveState(GameState nextState);
 
    public abstract void OnUpdate(float deltaTime);

    public virtual void OnLateUpdate(float deltaTime)
    {
    }
}
