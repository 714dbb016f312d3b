/*
 * Routes one entity's speech line to the bubble panel: if the panel does not exist yet or is
 * hidden, it opens the panel with the entity and content as show arguments, and OnShow adds the
 * bubble; otherwise it adds the bubble directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleSpeakShow : FenteDex.Singleton<BubbleSpeakShow>
{
    #region 泡泡飘字方法

    /// <summary>
    /// 对话泡
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="content"></param>
    public void ShowBubbleChat(FenteDex.EntityCL entity,string content)
    {
        if (BubbleSpeakPanel.Instance == null || !GameUIManager.instance.IsPanelVisible("PCB_ChatBubble"))
        {
            List<object> args = new List<object>();
            args.Add(entity);
            args.Add(content);
            GameUIManager.instance.ShowWindow("PCB_ChatBubble", true, args);
            return;
        }
        BubbleSpeakPanel.Instance.AddBubbleChat(entity,content);
        
    }
    #endregion
}
