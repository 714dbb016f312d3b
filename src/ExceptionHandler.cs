/*
 * Hooks Unity's log callback when mFlag is nonzero and sorts incoming messages by log type;
 * exception entries reach a branch that takes no action.
 */
using System;
using UnityEngine;
using FenteDex;

public class ExceptionHandler : Singleton<ExceptionHandler>
{
    /// <summary>
    /// Zero turns off both registration in Init and handling in the callback.
    /// </summary>
    public int mFlag = 1;

    public void Init()
    {
        if (mFlag != 0)
            Application.RegisterLogCallback(new Application.LogCallback(this.ProcessExceptionReport));
    }

    void ProcessExceptionReport(string condition, string stackTrace, LogType type)
    {
        if (mFlag == 0)
            return;

        switch (type)
        {
            case LogType.Exception:
                {
                }
                break;
        }
    }
}
