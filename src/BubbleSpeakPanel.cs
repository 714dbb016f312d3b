/*
 * Shows speech bubbles over entities on screen, in two groups: NPCs and monsters in one, all other
 * entities in the other, each with its own maximum count. Awake finds four hidden template
 * bubbles, a left and a right one for each group, and subscribes to entity death events.
 * AddBubbleChat picks a template from the screen half of the entity's head bar, clones it under
 * the window, appends the clone to its group's list and passes the list index to the bubble.
 * Update moves live bubbles each frame and drops those whose lifetime has run out. The death
 * event, OnRemove and OnClose clear bubbles, either by entity slot or all at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubbleSpeakPanel : GameUIPanelBase 
{
    /// <summary>
    /// Set in Awake and stays null until then, so callers such as BubbleSpeakShow check Instance
    /// before using it.
    /// </summary>
    private static BubbleSpeakPanel mInstance = null;

    public static BubbleSpeakPanel Instance
    {
        get { return mInstance; }
    }

    #region 设置气泡数量

    //最大怪物气泡数量
    private int mMaxMonsterBubbleNum = 2;
    //最大玩家气泡数量
    private int mMaxPlayerBubbleNum = 2;

    /// <summary>
    /// Limit checked by IsSatisfyMonsterBubble; Awake replaces the default of 2 with the hardware
    /// quality setting when one is available.
    /// </summary>
    public int MaxMonsterBubbleNum
    {
        get { return mMaxMonsterBubbleNum; }
        set { mMaxMonsterBubbleNum = value; }
    }

    /// <summary>
    /// Limit checked by IsSatisfyPlayerBubble; nothing in this class changes it from the default of
    /// 2.
    /// </summary>
    public int MaxPlayerBubbleNum
    {
        get { return mMaxPlayerBubbleNum; }
        set { mMaxPlayerBubbleNum = value; }
    }
    #endregion



    #region 泡泡窗口元素

    /// <summary>
    /// Parent transform for every clone made in GetBubbleSpeakTemplate.
    /// </summary>
    private Transform windowTran;
    private GameObject window;

    //怪点右侧对话
    private UIBubbleChat rightMonster;
    //怪点左侧对话
    private UIBubbleChat leftMonster;
    //玩家点右侧对话
    private UIBubbleChat rightPlayer;
    //玩家点左侧对话
    private UIBubbleChat leftPlayer;
    #endregion

    #region 泡泡列表

    //怪物泡泡列表
    private List<UIBubbleChat> mMonsterList = new List<UIBubbleChat>();
    //玩家泡泡列表
    private List<UIBubbleChat> mPlayerList = new List<UIBubbleChat>();

    #endregion

    /// <summary>
    /// Holds the type chosen by the latest AddBubbleChat call and is only read within that call.
    /// </summary>
    private BubbleType mType = BubbleType.None;

    #region Mono回调函数

    private void Awake()
    {
        mInstance = this;
        // A quality info object, when present, replaces only the monster bubble limit; the player
        // limit keeps its default.
        HardWareQuality.QualityInfo info = HardWareQuality.GetQualityInfo();
        if (info != null)
            MaxMonsterBubbleNum = info.mBubbleChatCount;

        //1.初始化对象tran
        window = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        // window is used here without a null check, so the Anchor/Window child must exist for
        // Awake to get past this line.
        windowTran = window.gameObject.transform;

        //2.怪右侧对话 
        GameObject child = ObjectCommon.GetChild(window, "monster1");
        if (child != null)
        {
            // The four children serve as templates: each is hidden here and is not activated
            // anywhere in this class, since GetBubbleSpeakTemplate clones it and the clone is what
            // gets shown.
            rightMonster = child.AddComponent<UIBubbleChat>();
            if (rightMonster != null)
            {
                rightMonster.SetActive(false);
            }
        }

        //3.怪左侧对话
        child = ObjectCommon.GetChild(window, "monster2");
        if (child != null)
        {
            leftMonster = child.AddComponent<UIBubbleChat>();
            if (leftMonster != null)
            {
                leftMonster.SetActive(false);
            }
        }

        //4.玩家右侧对话
        child = ObjectCommon.GetChild(window, "npc1");
        if (child != null)
        {
            rightPlayer = child.AddComponent<UIBubbleChat>();
            if (rightPlayer != null)
            {
                rightPlayer.SetActive(false);
            }
        }

        //5.玩家左侧对话
        child = ObjectCommon.GetChild(window, "npc2");
        if (child != null)
        {
            leftPlayer = child.AddComponent<UIBubbleChat>();
            if (leftPlayer != null)
            {
                leftPlayer.SetActive(false);
            }
        }

        // Entity death events route through OnRemoveEntityBubble, which removes the bubbles tied
        // to the dead entity's slot.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GEUIEntityDeath, OnRemoveEntityBubble);
    }

    private void Update()
    {
        // With no main camera, bubbles are neither moved nor expired this frame.
        if (Camera.main == null)
            return;

        #region 注释一

        //1.怪物气泡
        if (mMonsterList != null)
        {
            for (int i = 0; i < mMonsterList.Count; ++i)
            {
                UIBubbleChat bubbleChat = mMonsterList[i];
                if (bubbleChat != null)
                {
                    // A bubble with lifetime left is advanced by this frame's elapsed time; once
                    // GetLiftTime is zero or below, it is taken out of the list and cleared.
                    if (bubbleChat.GetLiftTime() > 0f)
                    {
                        bubbleChat.UpdatePos(Time.deltaTime);
                    }
                    else
                    {
                        mMonsterList.Remove(bubbleChat);
                        bubbleChat.Clear();
                    }
                }
            }
        }
        #endregion

        #region 注释二
        //2.玩家气泡
        if (mPlayerList == null || mPlayerList.Count < 1)
            return;

        // The early return above only skips this player pass; monster bubbles were already
        // handled.
        for (int i = 0; i < mPlayerList.Count; ++i)
        {
            UIBubbleChat bubbleChat = mPlayerList[i];
            if (bubbleChat != null)
            {
                if (bubbleChat.GetLiftTime() > 0f)
                {
                    bubbleChat.UpdatePos(Time.deltaTime);
                }
                else
                {
                    mPlayerList.Remove(bubbleChat);
                    bubbleChat.Clear();
                }
            }
        }
        #endregion
    } 
    #endregion

    #region 实现基类回调方法

    public override void OnShow(object showParam = null)
    {
        // The show arguments are read as a list holding the entity and then the content, as
        // BubbleSpeakShow builds it; with fewer than two entries nothing is shown.
        List<object> contentInfos = GameUIManager.instance.GetShowArgs("PCB_ChatBubble") as List<object>;
        if (contentInfos == null || contentInfos.Count < 2)
            return;

        // An entry of the wrong type becomes null here, and AddBubbleChat then rejects it.
        FenteDex.EntityCL entity = contentInfos[0] as FenteDex.EntityCL;
		string content = contentInfos[1] as string;
        AddBubbleChat(entity, content);
    }

    public override void OnRemove()
    {
        // Removing or closing the panel clears every bubble in both lists.
        RemoveAllBubble();
    }

    public override void OnClose()
    {
        RemoveAllBubble();
    }
    #endregion

    #region 泡泡处理方法

    /// <summary>
    /// 显示对话气泡
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="content"></param>
    public void AddBubbleChat(FenteDex.EntityCL entity,string content)
    {
        // A null entity or null content adds nothing. Otherwise the entity's screen side and kind
        // pick a type, and a clone is made only if that group is under its limit. The clone's
        // position in its list after appending becomes its index: with one monster bubble live,
        // the new one gets index 1.
        UIBubbleChat script = null;
        if (entity == null || content == null)
            return;

        mType = GetBubblePosition(entity);
        if(mType != BubbleType.None)
            script = GetBubbleSpeakTemplate(mType);

        if (script == null)
            return;

        if (mType == BubbleType.MLBubble || mType == BubbleType.MRBubble)
        {
            if (mMonsterList != null)
            {
                mMonsterList.Add(script);
                int index = mMonsterList.IndexOf(script);//获取对话在气泡列表的位置
                script.SetBubbleChat(entity, content, index, mType);
                script.SetActive(true);
            }
        }

        if (mType == BubbleType.PLBubble || mType == BubbleType.PRBubble)
        {
            if (mPlayerList != null)
            {
                mPlayerList.Add(script);
                int index = mPlayerList.IndexOf(script);
                script.SetBubbleChat(entity, content, index, mType);
                script.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 获取对话气泡
    /// </summary>
    /// <param name="bubbleType"></param>
    /// <returns></returns>
    public UIBubbleChat GetBubbleSpeakTemplate(BubbleType bubbleType)
    {
        // Returns null for None, when the group is at its limit, or when Awake did not find that
        // side's template; otherwise returns a fresh clone placed under the window, which the
        // caller activates.
        UIBubbleChat temp = null;

        switch (bubbleType)
        {
            case BubbleType.MLBubble:
                if (IsSatisfyMonsterBubble())
                {
                    temp = leftMonster;
                }
                break;
            case BubbleType.MRBubble:
                if (IsSatisfyMonsterBubble())
                {
                    temp = rightMonster;
                }
                break;
            case BubbleType.PLBubble:
                if (IsSatisfyPlayerBubble())
                {
                    temp = leftPlayer;
                }
                break;
            case BubbleType.PRBubble:
                if (IsSatisfyPlayerBubble())
                {
                    temp = rightPlayer;
                }
                break;
            default:
                temp = null;
                break;
        }
        if (temp == null)
            return null;
        
        // Instantiate on a component clones its whole GameObject and returns the copy's
        // UIBubbleChat.
        UIBubbleChat retScript = UnityEngine.Object.Instantiate(temp) as UIBubbleChat;
        if (retScript != null)
        {
            retScript.gameObject.transform.parent = windowTran;
            // Setting the parent keeps the world transform and can alter the local scale, so the
            // scale is reset to one afterwards.
            retScript.gameObject.transform.localScale = Vector3.one;
        }

        return retScript;
    }

    /// <summary>
    /// 获取泡泡框位置
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    public BubbleType GetBubblePosition(FenteDex.EntityCL entity)
    {
        // The head bar's current x is compared with half the screen width to pick the side. On a
        // 1280-wide screen, x = 700 is past 640, so a monster gets MRBubble; x exactly at 640
        // counts as left.
        if (entity == null)
            return BubbleType.None;

        BubbleType bubbleType;
        if (entity.GetHeadBarPosNow().x > Screen.width / 2)
        {
            if (entity.IsNPC() || entity.IsMonster())//怪点摆右侧
            {
                bubbleType = BubbleType.MRBubble;
            }
            else//玩家摆右侧
            {
                bubbleType = BubbleType.PRBubble;
            }
        }
        else
        {
            if (entity.IsNPC() || entity.IsMonster())//怪点摆左侧
            {
                bubbleType = BubbleType.MLBubble;
            }
            else//玩家摆左侧
            {
                bubbleType = BubbleType.PLBubble;
            }
        }
        return bubbleType;
    }

    /// <summary>
    /// 怪物对话框是否可以冒泡
    /// </summary>
    /// <returns></returns>
    public bool IsSatisfyMonsterBubble()
    {
        // A null list counts as having room. With the default limit of 2, a third bubble is
        // refused while two are live.
        if (mMonsterList != null && mMonsterList.Count >= this.mMaxMonsterBubbleNum)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 玩家对话框是否可以冒泡
    /// </summary>
    /// <returns></returns>
    public bool IsSatisfyPlayerBubble()
    {
        // Same rule as the monster check, applied to the player list and its limit.
        if (mPlayerList != null && mPlayerList.Count >= this.mMaxPlayerBubbleNum)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 移除所有泡泡框
    /// </summary>
    public void RemoveAllBubble()
    {
        // Clear runs on each bubble before the list is emptied, because emptying the list alone
        // would leave the cloned objects in the window.
        if (mMonsterList != null)
        {
            for (int i = 0; i < mMonsterList.Count; ++i)
            {
                UIBubbleChat tempScript = mMonsterList[i];
                if (tempScript != null)
                {
                    tempScript.Clear();
                }
            }
            mMonsterList.Clear();
        }
        if (mPlayerList != null)
        {
            for (int i = 0; i < mPlayerList.Count; ++i)
            {
                UIBubbleChat tempScript = mPlayerList[i];
                if (tempScript != null)
                {
                    tempScript.Clear();
                }
            }
            mPlayerList.Clear();
        }
    }

    /// <summary>
    /// 删除实体气泡
    /// </summary>
    /// <param name="nSlot"></param>
    public void RemoveEntityBubbleObj(int nSlot)
    {
        // Compares each bubble's GetEntitySlot with nSlot and removes and clears the matches in
        // both groups.
        if( mMonsterList != null || mMonsterList.Count > 0 )
        {
            for (int i = 0; i < mMonsterList.Count; ++i)
            {
                UIBubbleChat tempScript = mMonsterList[i];
                if (tempScript == null)
                    continue;

                if (tempScript.GetEntitySlot() == nSlot)
                {
                    mMonsterList.Remove(tempScript);
                    tempScript.Clear();
                }
            }
        }

        if (mPlayerList != null || mPlayerList.Count > 0)
        {
            for (int i = 0; i < mPlayerList.Count; ++i)
            {
                UIBubbleChat tempScript = mPlayerList[i];
                if (tempScript == null)
                    continue;

                if (tempScript.GetEntitySlot() == nSlot)
                {
                    mPlayerList.Remove(tempScript);
                    tempScript.Clear();
                }
            }
        }

    }

    public void OnRemoveEntityBubble(ClientEvent eve)
    {
        // 255 is the starting value and is passed on unchanged if GetParameterByte does not write
        // a slot; the byte widens to int for the call.
        byte eSlot = 255;
        eve.GetParameterByte(ref eSlot, 0);
        RemoveEntityBubbleObj(eSlot);
    }
    #endregion
}
