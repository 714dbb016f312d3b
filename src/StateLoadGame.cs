/*
 * Holds four loading-progress flags for the login-to-game flow, and both the constructor and Reset
 * set every flag to false.
 */
using UnityEngine;

public class StateLoadGame
{
    public bool LoginEnd;   //登录结束, 即获得用户Id, 角色数量等信息
    public bool ConfigReadyCharSelect;  //角色选择界面的配置加载完毕
    public bool LoadScene;  //记录是否已经加载了场景
    public bool ConfigReadyEnterMainGame;   //进入游戏相关按钮的配置加载完毕

    public StateLoadGame()
    {
        Reset();
    }

    public void Reset()
    {
        LoginEnd = false;
        ConfigReadyCharSelect = false;
        LoadScene = false;
        ConfigReadyEnterMainGame = false;
    }
}
