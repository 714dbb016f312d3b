/*
 * Shows a fixed pool of emoticon buttons and turns a click on one into a GEGetFaceIcon event that
 * carries the emoticon's phrase text. The panel builds its 36 items once in Awake, and each OnShow
 * refills them from ExpressionManager's face list. UIFriendChat listens for the event and appends
 * the phrase to its input field.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using FenteDex;

class UIExpressionPanel : GameUIPanelBase
{
    private const int SHOW_ITEM_NUMBER = 36;
    private ExUIListViewTest mFace = null;
    private StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    private List<ExpressionItem> mExpressionItemList = new List<ExpressionItem>();
    private void Awake()
    {
        GameObject windowObj = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (windowObj == null) return;
        ExUIButton quitBtn = ObjectCommon.GetChildExUIButton(windowObj, "bquit");
        if (quitBtn != null)
        {
            quitBtn.OnButtonClick = OnQuitClicked;
        }
        mFace = ObjectCommon.GetChildExUIListViewTest(windowObj, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (mFace == null)
            return;

        // Items are created hidden up front; showing the panel only toggles and refills them.
        for (int i = 0; i < SHOW_ITEM_NUMBER; i++)
        {
            ExpressionItem item = mFace.AddElmToList<ExpressionItem>();
            item.SetActive(false);
            mExpressionItemList.Add(item);
        }

    }

    /// <summary>
    /// Activates one item per face icon, in list order, up to the pool size, and hides the rest:
    /// with 30 faces, items 0 to 29 show and items 30 to 35 hide.
    /// </summary>
    private void SetFaceIcon()
    {
        List<FaceIcon> faceList = ExpressionManager.GetInstance().GetFaceIconList();
        if (faceList == null || mExpressionItemList == null)
            return;
        int i = 0;
        for(; i < faceList.Count; i++)
        {
            if(i < mExpressionItemList.Count && mExpressionItemList[i] != null)
            {
                mExpressionItemList[i].SetActive(true);
                if(faceList[i] != null)
                    mExpressionItemList[i].SetFaceIcon(faceList[i]);
            }
        }

        for(; i < SHOW_ITEM_NUMBER; i++)
        {
            if(mExpressionItemList[i] != null)
            {
                mExpressionItemList[i].SetActive(false);
            }
        }
    }

    private void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PEx_Expression", false);
    }

    public override void OnShow(object showParam = null)
    {

        SetFaceIcon();
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        for (int i = 0; i < mExpressionItemList.Count; i++)
        {
            mExpressionItemList[i] = null;
        }
        mExpressionItemList = null;
    }
    
}

class ExpressionItem : EXUIListItemTest
{
    private string mAtlas;
    private string mIcon;
    private string mPhrases;
    private SimpleIcon mFaceIcon;

    public override void Release()
    {
        base.Release();
    }
    /// <summary>
    /// Each item's GameObject gets a SimpleIcon that draws into its sliced sprite, plus a click
    /// listener.
    /// </summary>
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mFaceIcon = obj.AddComponent<SimpleIcon>();
        mFaceIcon.mSprite = obj.GetComponent<UISlicedSprite>();
        UIEventListener eventListener = UIEventListener.Get(obj);
        if (eventListener != null)
        {
            eventListener.onClick = OnClickFace;
        }

    }

    /// <summary>
    /// A null face leaves the item's previous icon and phrase in place.
    /// </summary>
    public void SetFaceIcon(FaceIcon faceIcon)
    {
        if (faceIcon == null)
            return;
        mAtlas = faceIcon.mAtlas;
        mIcon = faceIcon.mIcon;
        mPhrases = faceIcon.mPhrases;
        if(mFaceIcon != null)
            mFaceIcon.SetIcon(mAtlas, mIcon);
    }


    /// <summary>
    /// The stored phrase is sent rather than the icon name, so the receiver gets text it can put
    /// straight into a message.
    /// </summary>
    private void OnClickFace(GameObject go)
    {
        ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEGetFaceIcon);
        if (clientEvent == null)
            return ;
        clientEvent.AddParameter(mPhrases);
    }
    
}
