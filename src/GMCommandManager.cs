/*
 * Turns a line typed into the GM input box into either a local client action or a message to the
 * server. ExecuteCommand splits the line at its first space and looks the name up, ignoring case,
 * in the configured command list, which is loaded on first use. It then either forwards the
 * configured name and the arguments through MsgDebug.command2Server or, when the entry's SendTo is
 * "LOCAL", passes its SendName to ExecuteLocalCommand, which calls a handler from the Commands
 * table. SearchCommand reads the same configured list to build usage text. Handlers share static
 * state: the sheet-ID toggle and Global's client count and indices.
 */
using System;
using UnityEngine;
using Common;
using ZenraLix;
using T3MsgHandle;
using FenteDex;

/// <summary>
/// 客户端GM命令管理器。你可以随意添加客户端的命令，在Commands数组中直接添加命令信息，然后格式化命令函数，在GM命令输入框输入命令后，就可以看到命令的执行效果
/// 把GM命令输入框中的信息解析成命令名称和参数，命令的名称和参数之间用空格隔开。原则上变成可以把客户端所有的命令放到这里执行。
/// </summary>
class GMCommandManager
{
    /// <summary>
    /// Remembers which branch ShowNpcSheetName ran last; being static, the toggle lasts across
    /// calls, and the first call takes the show branch.
    /// </summary>
    static bool sNpcNameFlag = false;
    /// <summary>
    /// Each handler receives the whole argument text after the first space, possibly empty, and
    /// parses it itself.
    /// </summary>
    private delegate void CommandFunc(string args);

    private struct Command
    {
        // 所有命令的名字
        public string CommandName;
        // 命令函数
        public CommandFunc Func;
        
        public Command(string commandName, CommandFunc func)
        {
            CommandName = commandName;
            Func = func;
        }
    }

    /// <summary>
    /// ExecuteLocalCommand matches these names exactly and case-sensitively against the configured
    /// SendName, and the first match wins, so a repeated name would leave later entries
    /// unreachable.
    /// </summary>
    private static Command[] Commands = new Command[]
    {
        new Command("showSheetName", ShowNpcSheetName),
        new Command("log",           SetLogState),
        new Command("showmethecube", DrawObsAsCube),
        new Command("camera",        ChangeCameraParam),
        new Command("notice",        SendNotice),
        new Command("setcm",         SetCameraCullingMask),
        new Command("addch",         AddBot),
        new Command("setmainch",     Heroics),
        new Command("ed",            VisitMyFriend),
        new Command("shwin",         ShowWindow),
        new Command("ufo",           DontLimitFrameRate),
        new Command("msg",           ShowMsgInfo),
    };

    /// <summary>
    /// 显示/关闭NPC怪物的XML表格ID。当第一次输入这个命令的时候是显示NPC的XML表格ID，第二次输入的时候是关闭NPC的XML表格ID。
    /// </summary>
    /// <param name="args">命令响应参数</param>
    static void ShowNpcSheetName(string args)
    {
        if (sNpcNameFlag == false)
        {
            // Visits entity indices 0 through 254 and skips empty slots, entities that are neither
            // NPC nor monster, and entities that are not NPCEntity instances.
            for (byte i = 0; i < 255; ++i)
            {
                EntityCL entityCL = Singleton<EntityManager>.GetInstance().GetEntity(i);
                if (entityCL == null)
                {
                    continue;
                }
                if (entityCL.IsNPC() == false && entityCL.IsMonster() == false)
                {
                    continue;
                }
                NPCEntity npc = entityCL as NPCEntity;
                if (npc == null)
                {
                    continue;
                }
                npc.SetRefurbishTick(Common.ClientTime.GetInstance().TickTime);
                npc.SetHeadInfo(entityCL.getSheetID().GetSheetID());
            }
            sNpcNameFlag = true;
        }
        else
        {
            for (byte i = 0; i < 255; ++i)
            {
                EntityCL entityCL = Singleton<EntityManager>.GetInstance().GetEntity(i);
                if (entityCL == null)
                {
                    continue;
                }
                if (entityCL.IsNPC() == false && entityCL.IsMonster() == false)
                {
                    continue;
                }
                NPCEntity npc = entityCL as NPCEntity;
                if (npc == null)
                {
                    continue;
                }
                // The hide branch restores each NPC's normal head info instead of writing the
                // sheet ID.
                npc.OnUpdateHeadInfo();
            }
            sNpcNameFlag = false;
        }
    }

    /// <summary>
    /// 打开和关闭逻辑协议包的日志
    /// </summary>
    /// <param name="args">命令响应参数</param>
    static void SetLogState(string args)
    {
        // Any text other than exactly "on" or "off" (case-sensitive) leaves DebugFlg unchanged and
        // only logs a hint, but head info is refreshed in every case.
        if (args == "on")
        {
            Setting.DebugFlg = true;
        }
        else if (args == "off")
        {
            Setting.DebugFlg = false;
        }
        else
        {
            ClientCommon.Log("only on or off is allowed");
        }
        Singleton<EntityManager>.GetInstance().UpdateAllEntityHeadInfo();
    }

    /// <summary>
    /// 将路点的信息以立方体的形式在编辑器中画出来
    /// </summary>
    /// <param name="args">命令响应参数</param>
    static void DrawObsAsCube(string args)
    {
        MarkObs.DrawMapCube();
    }

    static void ChangeCameraParam(string args)
    {
        SmoothCameraAdvanced.Instance.changeCameraData(args);
    }

    static void SendNotice(string args)
    {
        Singleton<ChatManager>.GetInstance().SendChannelChat(TChatChannel.clientChannelCount, args, false);
    }

    static void SetCameraCullingMask(string args)
    {
        // Expects "layerName true|false", and extra words are ignored; with fewer than two words
        // nothing changes. For "setcm Water true", Water is layer 4, so bit 0x10 is ORed into the
        // main camera's culling mask, while "false" clears that bit with the inverted mask.
        string[] arg = args.Split(' ');
        if (arg.Length < 2)
        {
            return;
        }
        int layer = LayerMask.NameToLayer(arg[0]);
        if (arg[1] == "true")
        {
            int bits = (1 << layer);
            Camera.main.cullingMask |= bits;
        }
        else if (arg[1] == "false")
        {
            int bits = ~(1 << layer);
            Camera.main.cullingMask &= bits;
        }
        else
        {
            ClientCommon.Log("sorry, but we don't have such a param " + arg[1]);
        }
    }

    static void AddBot(string args)
    {
        // A non-numeric argument makes Convert.ToInt32 throw; the exception is logged and n stays
        // 0, which the next check rejects.
        int n = 0;
        try
        {
             n = Convert.ToInt32(args);
        }
        catch (System.Exception e)
        {
            DebugLog.LogException(e.Message.ToString());
        }
        if (n < 1)
        {
            ClientCommon.Log("Are you kiding me,sir? Why would you let me add no bot by pressing such a command?");
            return;
        }
        // The total number of clients may not exceed 1: with g_clientCount 0, "addch 1" passes and
        // creates slot 0, and once a client exists every further request is refused.
        if(Global.g_clientCount + n > 1)
        {
            ClientCommon.Log("Wow, i can't provide so many bots.Please forgive me, sir. %>_<%");
            return;
        }
        int count = Global.g_clientCount;
        Global.g_clientCount += n;
        // Each new slot index, from the old count up to the new count, is made current in g_index
        // before its data and messages are initialised and it enters the login state. g_index is
        // then put back to the main index.
        for(int i = count; i < Global.g_clientCount;++i)
        {
            Global.g_index = i;
            ScriptsLoader.InitDbAndMsg();
            Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELogin);
        }
        Global.g_index = Global.g_mainIndex;
    }

    /// <summary>
    /// 将视角切换到某一个bot上,如果输入的bot的序号不存在，那么久返回主角的视角.
    /// </summary>
    /// <param name="args">你想 附身 的bot 的索引号</param>
    static void Heroics(string args)
    {
        // A parse failure is logged and leaves n at 0, so the command then selects bot 0 whenever
        // at least one client exists.
        int n = 0;
        try
        {
            n = Convert.ToInt32(args);
        }
        catch (System.Exception e)
        {
            DebugLog.LogException(e.Message.ToString());
        }
        // Valid indices run from 0 to g_clientCount - 1.
        if (n < 0 || n >= Global.g_clientCount)
        {
            ClientCommon.Log("Hey,man.I can't possessed a bot that is not excisiting.");
            return;
        }
        // The steps run in order: with g_index on the current main client its engine objects are
        // removed, then the main index moves to n, custom data is initialised and objects are
        // rebuilt, visual properties are reset and the scene-loading state is entered.
        Global.g_index = Global.g_mainIndex;
        Singleton<EntityManager>.GetInstance().EngineRemoveAll();

        Global.g_mainIndex = n;
        Global.g_index = Global.g_mainIndex;
        Singleton<CustomManager>.GetInstance().Init();
        Singleton<EntityManager>.GetInstance().EngineBuildAll();

        Singleton<EntityManager>.GetInstance().ReSetVisualProperty();
        Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELoadScene);
    }

    /// <summary>
    /// 让自己的视角切换到朋友附身的bot上
    /// </summary>
    /// <param name="args">你好友附身的bot的索引号</param>
    static void VisitMyFriend(string args)
    {
        int n = 0;
        try
        {
            n = Convert.ToInt32(args);
        }
        catch (System.Exception e)
        {
            DebugLog.LogException(e.Message.ToString());
        }
        if (n < 0 || n >= Global.g_clientCount)
        {
            ClientCommon.Log("Hum, what's the hell you want me visit?");
            return;
        }
        // GetInstance(n) reads the entity manager of bot n directly, and a missing user entity is
        // logged rather than dereferenced.
        if (Singleton<EntityManager>.GetInstance(n).GetUserEntity() == null)
        {
            ClientCommon.Log("Some strange things happend, i can't find my freind's bot");
            return;
        }
        uint sheetId = Singleton<EntityManager>.GetInstance(n).GetUserEntity().GetDatasetId();
        // The friend's dataset ID is sent as the enterDungeon argument to EGS with the addEntity
        // flag set to true.
        MsgDebug.command2Server(true, "EGS", "enterDungeon", sheetId.ToString());
    }

    static void DontLimitFrameRate(string args)
    {
        // Walks the whole entity list and logs the instance object name of each entity flagged as
        // NPC; args is ignored.
        EntityCL[] nEntityList = Singleton<EntityManager>.GetInstance().entityList;
        for (int i = 0; i < nEntityList.Length; ++i)
            if (nEntityList[i] != null && nEntityList[i].IsNPC() == true)
            {
                ClientCommon.Log("i am npc-----" + nEntityList[i].GetInstance().InstanceObject.name + "+++++++++++++++++++++++++++++++++++++++++++++");
            }
    }

    static void ShowWindow(string args)
    {
        if (string.IsNullOrEmpty(args))
        {
            return;
        }
        // The first word names the window. The window is shown only when a second word equals "on"
        // in any letter case; a missing or different second word hides it. For "shwin Bag ON" the
        // window "Bag" is shown.
        string[] stArgs = args.Split(' ');
        string stUIName = string.Empty;
        bool bShowUI = false;
        if (stArgs == null || stArgs.Length == 0)
        {
            return;
        }
        stUIName = stArgs[0];
        if (stArgs.Length > 1)
        {
            if (stArgs[1].ToLower() == "on")
            {
                bShowUI = true;
            }
            else
            {
                bShowUI = false;
            }
        }
        else
        {
            bShowUI = false;
        }
        // Compares the first word, so "all" hides every window and "all on" shows every window.
        if (stUIName.ToLower() == "all")
        {
            GameUIManager.instance.ShowUI(bShowUI);
            return;
        }
        // The null callback is cast to AssetCollectDepComplete so that the call binds to the
        // overload taking that delegate type.
        GameUIManager.instance.ShowWindow(stUIName, bShowUI, null, (AssetCollectDepEx.AssetCollectDepComplete)null);
    }

    static void ShowMsgInfo(string args)
    {

    }

    /// <summary>
    /// 执行地本命令，把command里面的字符串和CommandName比较，在Commands类型去寻找命令所对应的函数。
    /// </summary>
    /// <param name="command">客户端GM命令字符串</param>
    /// <param name="args">GM命令参数字符串</param>
    static void ExecuteLocalCommand(string command, string args)
    {
        // Linear search over the local table; a name that is not found is only logged.
        for (byte i = 0; i != Commands.Length; ++i)
        {
            if (Commands[i].CommandName == command)
            {
                Commands[i].Func(args);
                return;
            }
        }
        ClientCommon.Log("can't find the command " + command);
    }

    /// <summary>
    /// 查找GM命令，把名称匹配的命令用法追加到cmdString中。命令列表未加载时先加载。
    /// </summary>
    /// <param name="cmdString">查找结果</param>
    /// <param name="content">GM命令调用输入框现有信息</param>
	public static void SearchCommand(ref string cmdString, string content)
    {
        // Input with no space lists every usage; otherwise the text after the first space is a
        // case-sensitive substring filter. For the content "gm cam", cmdSearch is "cam" and only
        // commands whose name contains "cam" are appended.
        bool cmdAll = false;
        string cmdSearch = null;
        int index = content.IndexOf(" ");
        if (index == -1)
        {
            cmdAll = true;
        }
        else
        {
            cmdAll = false;
            cmdSearch = content.Substring(index + 1, content.Length - index - 1);
        }

        // The configured list is loaded lazily, and ExecuteCommand makes the same check, so either
        // method can run first.
        if(xyjClient.Commands.Commands == null)
        {
            ScriptsLoader.LoadGMCommands(ScriptsLoader.getGameURL("config", "config"));
        }

        for (byte i = 0; i < xyjClient.Commands.Commands.Count; i++)
        {
            if (cmdAll)
            {
                // Usages are appended to whatever cmdString already holds, one per line; it is
                // never cleared here.
                cmdString += xyjClient.Commands.Commands[i].ClientUseage;
                cmdString += '\n';
            }
            else
            {
                if (xyjClient.Commands.Commands[i].CommandName.Contains(cmdSearch))
                {
                    cmdString += xyjClient.Commands.Commands[i].ClientUseage;
                    cmdString += '\n';
                }
            }
        }
	}

    /// <summary>
    /// 执行GM命令，根据GM命令输入框内的信息匹配XML，匹配成功则判断客户端或服务器执行GM操作。
    /// </summary>
    /// <param name="command">GM命令调用输入框现有信息</param>
	public static void ExecuteCommand(string command)
    {
        string commandName = string.Empty;
        string args = string.Empty;
        string sendName = string.Empty;
        string sendTo = string.Empty;
        bool addEntity = false;

        // Splits at the first space only: "camera 10 20" gives the name "camera" and args "10 20",
        // and input without a space leaves args empty.
        int index = command.IndexOf(" ");
        if (index == -1)
        {
            commandName = command;
            args = string.Empty;
        }
        else
        {
            commandName = command.Substring(0, index);
            args = command.Substring(index + 1, command.Length - index - 1);
        }

        if (xyjClient.Commands.Commands == null)
        {
            ScriptsLoader.LoadGMCommands(ScriptsLoader.getGameURL("config", "config"));
        }

        for (byte i = 0; i < xyjClient.Commands.Commands.Count; ++i)
        {
            // Names match ignoring case, and the first match decides where the command goes.
            if ((xyjClient.Commands.Commands[i].CommandName.ToLower()) == commandName.ToLower())
            {
                sendName = xyjClient.Commands.Commands[i].SendName;
                sendTo = xyjClient.Commands.Commands[i].SendTo;
                addEntity = xyjClient.Commands.Commands[i].AddEntity;
                // A LOCAL target runs on the client through the Commands table under the
                // configured SendName, which can differ from the typed name. Any other target
                // sends the configured name, the args and the AddEntity flag to the server.
                if (sendTo == "LOCAL")
                {
                    ExecuteLocalCommand(sendName, args);
                    return;
                }
                MsgDebug.command2Server(addEntity, sendTo, sendName, args);
                return;
            }
        }
        ClientCommon.Log("we don't support such a command" + commandName);
	}    
}
