/*
 * Holds what the target-complete window should show and opens it. Each ShowGoalsDonePanel overload
 * stores its arguments in public fields, then shows the "PTC_TargetComplete" window;
 * UIGoalsDonePanel reads the stored atlas and icon names when it is shown.
 */
using UnityEngine;

using T3Sheets;
using Common;

namespace FenteDex
{
    public class UIGoalsDoneManager : Singleton<UIGoalsDoneManager>
    {
        public TMissionEventType eventType;
        public string atlasName;
        public string IconName;

        public void ShowGoalsDonePanel(TMissionEventType type)
        {
            this.eventType = type;
            GameUIManager.instance.ShowWindow("PTC_TargetComplete", true);
        }

        /// <summary>
        /// Store the names before showing the window, since the panel reads them during its show.
        /// </summary>
        public void ShowGoalsDonePanel(string atlasName, string iconName)
        {
            this.atlasName = atlasName;
            this.IconName = iconName;
            GameUIManager.instance.ShowWindow("PTC_TargetComplete", true);
        }
    }
}
