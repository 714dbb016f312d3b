/*
 * Shows up to two configured function suggestions for the player's level and lets the player
 * trigger each one. Awake builds a fixed pair of BattleScoreUpItem slots from the p1 and p2
 * children. OnShow asks BattleScoreUpManager for the current user's suggestions, fills one slot
 * per suggestion and hides the other active panels. Each slot's buttons pass the suggestion's
 * event string to NpcFuncManager. Closing the panel outside login, character selection and loading
 * hides the map HUD and opens the resurrection window if the user is dead.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using Common;
using T3StringManager;

class BattleScoreUpPanel : GameUIPanelBase
{
    /// <summary>
    /// Matches the most suggestions BattleScoreUpDetail.SelectTwoFunction can return, so the
    /// indexes used in OnShow stay inside the slot array.
    /// </summary>
    private const int SHOW_ITEM_COUNT = 2;
    ExUIButton mBackButton = null;
    GameObject mBattleUpObjOne = null;
    GameObject mBattleUpObjTwo = null;
    BattleScoreUpItem[] mBattleScoreItems;
    
    public BattleScoreUpPanel()
    {
    }
    
    void Awake()
    {
        mBattleScoreItems = new BattleScoreUpItem[SHOW_ITEM_COUNT];

        GameObject go = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        
        if (go == null)
        {
            return;
        }

        mBattleUpObjOne = ObjectCommon.GetChild(go, "p1", false);

        // A missing child leaves its slot null, and OnShow skips null slots.
        if (mBattleUpObjOne != null)
        {
            mBattleScoreItems[0] = new BattleScoreUpItem();
            mBattleScoreItems[0].Init(mBattleUpObjOne);
        }

        mBattleUpObjTwo = ObjectCommon.GetChild(go, "p2", false);

        if (mBattleUpObjTwo != null)
        {
            mBattleScoreItems[1] = new BattleScoreUpItem();
            mBattleScoreItems[1].Init(mBattleUpObjTwo);
        }

        mBackButton = ObjectCommon.GetChildExUIButton(go, "b1");
        if (mBackButton != null)
        {
            // Assigning with = replaces any handler already on the button.
            mBackButton.OnButtonClick = OnBackButtonClicked;
        }
    }

    void OnBackButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PCR_CombatPrompt", false);
    }

    public override void OnRemove()
    {
        mBackButton = null;
        mBattleUpObjOne = null;
        mBattleUpObjTwo = null;

        if (mBattleScoreItems != null)
        {
            for (int i = 0; i < mBattleScoreItems.Length; i++)
            {
                if (mBattleScoreItems[i] != null)
                {
                    mBattleScoreItems[i].Release();
                }
            }
        }
        mBattleScoreItems = null;
    }

    public override void OnClose()
    {
        // In the login, character selection and loading states, closing does nothing more; in any
        // other state the HUD keyed by the current map ID is hidden.
        if (GameStateManager.GetInstance().GetCurrentStateType() == GameStateType.ELogin ||
            GameStateManager.GetInstance().GetCurrentStateType() == GameStateType.EChrSelect ||
            GameStateManager.GetInstance().GetCurrentStateType() == GameStateType.ELoading)
        {
            return;
        }

        SceneUiManager.GetInstance().HideHud(GameClient.GetInstance().MapID.ToString());
        UserEntity user = EntityManager.GetInstance().GetUserEntity();
        if (user != null &&
            user.EntityIsDead())
        {
            GameUIManager.instance.ShowWindow("PRI_Resurrection", true);
        }
    }

    public override void OnShow(object showParam = null)
    {
        List<BattleFunctionItem> itemList = BattleScoreUpManager.GetInstance().GetFunctionItem();
        // With no user, or no config band for the user's level, the panel raises a GEShowWindow
        // event carrying PCR_CombatPrompt instead. It then returns before filling slots or hiding
        // other panels.
        if (itemList == null)
        {
            ClientEvent ev = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (ev != null)
            {
                ev.AddParameter("PCR_CombatPrompt");
            }
            return;
        }

        // itemList holds at most two entries, so i stays inside the slot array; with a single
        // entry only the first slot is refreshed.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (mBattleScoreItems[i] == null)
            {
                continue;
            }

            mBattleScoreItems[i].FlushItem(itemList[i]);
        }

        GameUIManager.instance.HideAllActivePanel();
    }

    /// <summary>
    /// Wraps one suggestion row: the icon, name and description widgets, plus two buttons that both
    /// trigger the row's event.
    /// </summary>
    class BattleScoreUpItem
    {
        ExUIButton mGoToFuncButton = null;
        SimpleIcon mIcon = null;
        ExUIRichLabel mDescriptionLabel = null;
        UILabel mFunctionNameLabel = null;
        BattleFunctionItem mFunctionItem;
        ExUIButton mGoButton = null;
        public void Release()
        {
            mGoToFuncButton = null;
            mIcon = null;
            mDescriptionLabel = null;
            mFunctionNameLabel = null;
            mGoButton = null;
        }

        public void Init(GameObject gameObj)
        {
            // b_go and it1/b1 are wired to separate handlers that do the same thing, so either
            // button fires the row's event.
            mGoToFuncButton = ObjectCommon.GetChildExUIButton(gameObj, "b_go");
            if (mGoToFuncButton != null)
            {
                mGoToFuncButton.OnButtonClick = OnGoToFunctionClicked;
            }

            mGoButton = ObjectCommon.GetChildExUIButton(gameObj, "it1/b1");
            if (mGoButton != null)
            {
                mGoButton.OnButtonClick = OnGoButtonClicked;
            }

            mIcon = ObjectCommon.AddChildSimpleIcon(gameObj, "it1/ss1");
            mDescriptionLabel = ObjectCommon.GetChildRichLabel(gameObj, "l2");
            mFunctionNameLabel = ObjectCommon.GetChildUILabel(gameObj, "l1");
        }

        void OnGoToFunctionClicked()
        {
            // Uses the item stored by the latest FlushItem, so the event follows whatever the row
            // currently shows.
            NpcFuncManager.GetInstance().NpcFuncEvent(mFunctionItem.eventDetail);
        }

        void OnGoButtonClicked()
        {
            NpcFuncManager.GetInstance().NpcFuncEvent(mFunctionItem.eventDetail);
        }

        public void FlushItem(BattleFunctionItem item)
        {
            mFunctionItem = item;

            if (mIcon != null)
            {
                mIcon.SetIcon(item.altas, item.sprite);
            }

            if (mDescriptionLabel != null)
            {
                // description and functionName are passed as lookup keys to StringManagerParser
                // rather than shown directly.
                mDescriptionLabel.text = StringManagerParser.instance().GetStaticStringVal(item.description);
            }

            if (mFunctionNameLabel != null)
            {
                mFunctionNameLabel.text = StringManagerParser.instance().GetStaticStringVal(item.functionName);
            }
        }
    }
}
