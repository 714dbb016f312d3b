using System.IO;
using UnityEngine;


namespace Common
{
    public static class DebugLog
    {
        private static StreamWriter LogFileWriter;
        private static string FileName;
        public static int DebugMonmentFilter;
        public static int ShowLogGrade = 0;

        public delegate void LogInfoHandle(object message);
        public delegate void LogErrorHandle(object message);
        public delegate void LogWarningHandle(object message);

        public static event LogInfoHandle LogInfoEvent;
        public static event LogErrorHandle LogErrorEvent;
        public static event LogWarningHandle LogWarningEvent;

        private static StreamWriter CreateLogFile(string filePath)
        {
            FileName = filePath;
            Directory.CreateDirectory("log");

            return LogFileWriter;
        }

        static void OutputLog(object message)
        {
        }

        public static void Log(object message)
        {
            #if DEBUG
                if (ShowLogGrade < 1)
                {
                    UnityEngine.Debug.Log(message);

                }
            #endif
        }

        public static void LogWarning(object message)
        {
            #if DEBUG
                if (ShowLogGrade < 4)
                {
                    UnityEngine.Debug.LogWarning(message);
                }
            #endif
        }

        public static void LogError(object message)
        {
            #if DEBUG
                if (ShowLogGrade < 5)
                {
                    UnityEngine.Debug.LogError(message);
                }
            #endif
        }

        public static void LogException(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            Debug.Log(message);
        }

        public static void DebugMoment(object message, DebugMonmentType type = DebugMonmentType.None)
        {
            int intType = (int)type;
            if (type == DebugMonmentType.None || (DebugMonmentFilter & intType) == 0)
            {
                return;
            }

            ClientCommon.Log(string.Format("Push Message:{0} at {1}", message, Time.time));
        }

        public static void ThrowProgressingFunction()
        {
            ClientEvent evt = FenteDex.ClientEventManager.GetInstance().AddEvent(GameEventID.GEUIPromptMsgShow);

            if (evt != null)
            {
                evt.SetID(GameEventID.GEUIPromptMsgShow);
                evt.AddParameter(PromptUIType.Info);
                evt.AddParameter(false);
                evt.AddParameter(T3StringManager.StringManagerParser.instance().GetStaticStringVal("ProgressingFunc"));
            }
        }
    }

}
