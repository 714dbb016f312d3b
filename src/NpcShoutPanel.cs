/*
 * Shows an NPC or monster speech bubble with a head icon, then hides it after a delay. Awake finds
 * the head and talk labels and the background sprite, records the offset between background and
 * text, and registers OnNpcShout for the NPC-shout event; OnRemove unregisters it. A shout comes
 * either from that event or from HelperManager's stored values in OnShow. ShowShout fills the
 * labels, resizes the background, shows the "PNT_NpcTalk" window and raises a flag that Update
 * turns into a hide deadline.
 */
using UnityEngine;

using System;

using Common;
using T3Sheets;
using FenteDex;


public class NpcShoutPanel : GameUIPanelBase
{
    #region event handler
    ~NpcShoutPanel()
    {
    }

    void Awake()
    {
        mTalkText = ObjectCommon.GetChildRichLabel(this.gameObject, "Anchor/Window/lv1/r_talk");
        if (null != mTalkText)
        {
            mTalkText.text = string.Empty;
        }
        mNpcHead = ObjectCommon.GetChildRichLabel(this.gameObject, "Anchor/Window/lv1/r_face");
        if (null != mNpcHead)
        {
            mNpcHead.text = string.Empty;
        }
        GameObject goBack = ObjectCommon.GetChild(this.gameObject, "Anchor/Window/lv0/ss1", false);
        if (null != goBack)
        {
            // mBackTrans and mOffset are set only when both the background sprite and the talk
            // label exist.
            mBackContent = goBack.GetComponent(typeof(UISlicedSprite)) as UISlicedSprite;
            if (null != mTalkText
               &&
               null != mBackContent)
            {
                mBackTrans = mBackContent.transform;
                // Offset from the text to the background; ShowShout doubles its y value to get the
                // vertical padding.
                mOffset = goBack.transform.localPosition - mTalkText.transform.localPosition;
            }
        }

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUINpcNpcShout, new ClientEventManager.VoidDelegate(OnNpcShout));


        GameObject goMaze = ObjectCommon.GetChild(this.gameObject, "Anchor/Window/lv0/s1", false);
        UnityEngine.Object.DestroyImmediate(goMaze);

    }

    void Update()
    {
        if (mBDisplayFlag)
        {
            // On the first frame after a shout, the flag becomes an absolute deadline of now plus
            // the absolute display time. With the default 5000 and a TickTime of 100000, the
            // window hides once TickTime passes 105000.
            mDisplayTime = ClientTime.GetInstance().TickTime + (uint)Mathf.Abs(mDisplayDeltaTime);
            mBDisplayFlag = false;
        }
        else
        {
            // Once the deadline has passed the window is hidden. Because mDisplayTime is then 0,
            // the hide request repeats on every later frame until the next shout.
            if (ClientTime.GetInstance().TickTime > mDisplayTime)
            {
                mDisplayTime = 0;
                GameUIManager.instance.ShowWindow("PNT_NpcTalk", false);
            }
        }
    }

    public override void OnShow(System.Object showParam = null)
    {
        // ShowShout sets this flag, so the shout stored in HelperManager is replayed only while
        // the flag is still false.
        if (Singleton<HelperManager>.GetInstance().mShoutAlreadySet == false)
        {
            ShowShout(Singleton<HelperManager>.GetInstance().mSheetid, Singleton<HelperManager>.GetInstance().mContentId, true);
        }
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        mNpcHead = null;
        mTalkText = null;
        mBackContent = null;
        mBackTrans = null;

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUINpcNpcShout, new ClientEventManager.VoidDelegate(OnNpcShout));
    }

    void OnNpcShout(ClientEvent eve)
    {
        uint sheetid = 0;
        string content = string.Empty;
        bool bOldInterface = true;

        // Parameters are read by index: 0 is the sheet id, 1 the content, and 2 whether the
        // content is a string-table key.
        eve.GetParameterUInt32(ref sheetid, 0);
        eve.GetParameterString(ref content, 1);
        eve.GetParameterBool(ref bOldInterface, 2);

        ShowShout(sheetid, content, bOldInterface);
    }


    #endregion
    #region Attribute
    /// <summary>
    /// Display duration in TickTime units; Update uses its absolute value, so a negative setting
    /// acts like its magnitude.
    /// </summary>
    public int mDisplayDeltaTime = 5 * 1000;


    ExUIRichLabel mNpcHead;
    ExUIRichLabel mTalkText;
    UISlicedSprite mBackContent;
    Transform mBackTrans;
    Vector3 mOffset;

    /// <summary>
    /// Raised by ShowShout and consumed by Update on the next frame.
    /// </summary>
    bool mBDisplayFlag = false;
    uint mDisplayTime = 0;
    #endregion
    #region main

    void ShowShout(uint sheetid, string content, bool bOldInterface = true)
    {
        //显示头像
        EntitySheet npc = SheetManager.GetInstance().GetSheetByID(sheetid);
        NpcSheet sheetnpc = npc as NpcSheet;
        CharacterSheet sheetMonster = npc as CharacterSheet;

        // An id that resolves to neither an NpcSheet nor a CharacterSheet aborts the shout,
        // leaving the current window untouched.
        if (null == sheetnpc && null == sheetMonster)
        {
            return;
        }

        string strHeadIcon = string.Empty;
        if (null != sheetnpc)
        {
            // Both branches wrap the icon name in the same rich-label image tag.
            strHeadIcon = "<I=0,64,64,0>" + sheetnpc.mHeadIcon + "</I>";
        }
        else if (null != sheetMonster)
        {
            UserEntity user = EntityManager.GetInstance().GetUserEntity();
            string mstrIcon = string.Empty;
            // For a monster sheet, the head icon is the male or female variant, chosen by the
            // player's sex.
            if (user.mPlayerSex == ESex.Male)
            {
                mstrIcon = sheetMonster.mMaleHeadIcon;
            }
            else
            {
                mstrIcon = sheetMonster.mFemaleHeadIcon;
            }
            strHeadIcon = "<I=0,64,64,0>" + mstrIcon + "</I>";
        }


        //set head
        if (mNpcHead != null)
        {
            mNpcHead.text = strHeadIcon;
        }

        //显示内容
        if (null != mTalkText)
        {
            // Old-interface content is a key resolved through the static string table; otherwise
            // the text is shown as given.
            if (bOldInterface)
            {
                string strResult = T3StringManager.StringManagerParser.instance().GetStaticStringVal(content);

                mTalkText.text = strResult;
            }
            else
            {
                mTalkText.text = content;
            }

            // The background width is the text width plus the sprite's x and z borders, and its
            // height is the text height plus twice the offset y. For example, text of 200x40 with
            // borders of 10 and 10 and an offset y of 8 gives 220x56.
            Vector3 v = mBackTrans.localScale;
            v.x = mTalkText.GetShowWidth() + mBackContent.border.x + mBackContent.border.z;
            v.y = mTalkText.GetShowHeight() + mOffset.y * 2;
            mBackTrans.localScale = v;

            //标记的设置
            Singleton<HelperManager>.GetInstance().mShoutAlreadySet = true;
            //显示窗口
            GameUIManager.instance.ShowWindow("PNT_NpcTalk", true);

            // Update turns this flag into a new deadline on the next frame, so each new shout
            // restarts the timer.
            mBDisplayFlag = true;

            return;
        }
    }

    #endregion
}
