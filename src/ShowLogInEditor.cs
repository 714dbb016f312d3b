/*
 * Routes the DebugLog info, warning and error events to output methods and ignores null messages.
 * OnStart should run once, because each call adds another subscription and repeats every message.
 */
using Common;
using UnityEngine;
using FenteDex;

public static class ShowLogInEditor
{
    static public void OnStart()
    {
        DebugLog.LogInfoEvent += new DebugLog.LogInfoHandle(ShowLog);
        DebugLog.LogWarningEvent += new DebugLog.LogWarningHandle(ShowWarning);
        DebugLog.LogErrorEvent += new DebugLog.LogErrorHandle(ShowError);
    }

    static void ShowLog(object logInfo)
    {
        if (null != logInfo)
        {
            ClientCommon.Log(logInfo);
        }
    }

    static void ShowError(object logInfo)
    {
        if (null != logInfo)
        {
            Debug.LogError(logInfo);
        }
    }

    static void ShowWarning(object logInfo)
    {
        if (null != logInfo)
        {
            Debug.LogWarning(logInfo);
        }
    }
}
