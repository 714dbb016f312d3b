/*
 * Drives the battlefield UI: a final result panel, an in-dungeon scoreboard with enemy targeting
 * and an inspire purchase, a matchmaking wait panel, and a line selection checkbox item. Each
 * panel looks up its widgets by hierarchy path in Awake and guards every widget with null checks.
 * Panels refresh from the BattlefieldManager singleton on each redraw rather than keeping their
 * own copy of the data. The dungeon and push panels subscribe to client events in Awake and
 * unsubscribe in OnRemove, so those two calls must stay paired. When GEBattleCalculate arrives,
 * the dungeon panel opens the result panel, whose OK button closes it and leaves the dungeon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using FenteDex;

/// <summary>
/// Result screen for a finished battlefield match. It lists per-character rewards for both camps,
/// shows each camp's total score, and picks one of two result sprites depending on IsVictory.
/// </summary>
internal class UIBattleCalculatePanel : GameUIPanelBase
{
    private ExUIListViewTest mUIAllyInfoList;
    private ExUIListViewTest mUIEnemyInfoList;
    private UISlicedSprite mResultSprite;
    private UILabel mLabelAllyScore;
    private UILabel mLabelEnemyScore;

    private void Awake()
    {
        // All widgets hang under Anchor/Window. If it is missing, the panel logs and leaves every
        // field null, so Flush returns at its first check.
        var callBtn = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (null == callBtn)
        {
            Debug.LogError("can't find win obj in UIBattleCalculatePanel");
            return;
        }
        var backBtn = ObjectCommon.GetChildExUIButton(callBtn, "lv1/b_enter");
        if (backBtn != null) backBtn.OnButtonClick = OnOKClicked;

        mUIAllyInfoList = ObjectCommon.GetChildExUIListViewTest(callBtn, "lv2/sv/ExUIGrid/ExUIDragPanelContents/list");
        mUIEnemyInfoList = ObjectCommon.GetChildExUIListViewTest(callBtn, "lv2/sv1/ExUIGrid/ExUIDragPanelContents/list");
        mResultSprite = ObjectCommon.GetChildUISlicedSprite(callBtn, "lv0/victory/s_victory");
        mLabelAllyScore = ObjectCommon.GetChildUILabel(callBtn, "lv2/num1");
        // Score labels start empty so no placeholder text shows before the first Flush.
        if (mLabelAllyScore != null) mLabelAllyScore.text = string.Empty;
        mLabelEnemyScore = ObjectCommon.GetChildUILabel(callBtn, "lv2/num2");
        if (mLabelEnemyScore != null) mLabelEnemyScore.text = string.Empty;
    }

    public override void OnShow(object param = null)
    {
        // Other active panels are hidden first, then Flush reads the final battlefield state.
        GameUIManager.instance.HideAllActivePanel();
        Flush();
    }

    private void Flush()
    {
        // Both lists must exist. The ally side is rebuilt before the enemy list is checked, so a
        // null enemy list returns after the allies are drawn, leaving enemy rows, enemy score and
        // the result sprite untouched.
        if (mUIEnemyInfoList == null || mUIAllyInfoList == null) return;
        var allyInfoList = Singleton<BattlefieldManager>.GetInstance().AllyInfoList;
        if (null == allyInfoList) return;

        // Clearing before adding keeps repeated shows from appending duplicate rows. One row is
        // added per entry, in list order.
        mUIAllyInfoList.Clear();
        for (int i = 0; i < allyInfoList.Count; ++i)
        {
            var infoItem = mUIAllyInfoList.AddElmToList<UIBattleEndStatInfoItem>();
            if (infoItem != null) infoItem.Flush(allyInfoList[i]);
        }
        if (mLabelAllyScore) mLabelAllyScore.text = Singleton<BattlefieldManager>.GetInstance().GetAllyTotalScore().ToString();

        var enemyInfoList = Singleton<BattlefieldManager>.GetInstance().EnemyInfoList;
        if (null == enemyInfoList) return;

        mUIEnemyInfoList.Clear();
        for (int i = 0; i < enemyInfoList.Count; ++i)
        {
            var infoItem = mUIEnemyInfoList.AddElmToList<UIBattleEndStatInfoItem>();
            if (infoItem != null) infoItem.Flush(enemyInfoList[i]);
        }
        if (mLabelEnemyScore) mLabelEnemyScore.text = Singleton<BattlefieldManager>.GetInstance().GetEnemyTotalScore().ToString();

        if (mResultSprite)
        {
            // The sprite is set to the first name up front and replaced only when IsVictory is
            // true, so every other state keeps the first name.
            mResultSprite.spriteName = "shibai";
            if (Singleton<BattlefieldManager>.GetInstance().IsVictory()) mResultSprite.spriteName = "shengli";
        }
    }

    public override void OnRemove()
    {

    }

    public override void OnClose()
    {
    }

    private void OnOKClicked()
    {
        // Closes this panel before leaving the dungeon. The dungeon panel opens it under the same
        // window name.
        GameUIManager.instance.ShowWindow("PBC_BattleCalculate", false, null, null);
        Singleton<DungeonManager>.GetInstance().LeaveDungeon();
    }
}

/// <summary>
/// One reward row: the character name plus a rich-text reward string built from an item sheet.
/// </summary>
internal class UIBattleEndStatInfoItem : EXUIListItemTest
{
    private ExUIRichLabel mLableName;
    private ExUIRichLabel mLableReward;

    public override void Init(GameObject obj)
    {
        // A null object returns before base.Init, leaving the row unbound. Flush then writes
        // nothing because both labels stay null.
        if (null == obj) return;
        base.Init(obj);
        mLableName = ObjectCommon.GetChildRichLabel(obj, "l_name");
        if (mLableName != null) mLableName.text = string.Empty;
        mLableReward = ObjectCommon.GetChildRichLabel(obj, "l_reward");
        if (mLableReward != null) mLableReward.text = string.Empty;
    }

    /// <summary>
    /// Drops the label references, so the row holds no widget after release.
    /// </summary>
    public override void Release()
    {
        mLableName = null;
        mLableReward = null;
    }

    public void Flush(ZentaRix.PBBattlefieldStatInfo charInfo)
    {
        if (charInfo == null) return;
        if (mLableName != null) mLableName.text = charInfo.char_name;
        if (mLableReward != null) mLableReward.text = GetRewardInfo(charInfo);
    }

    /// <summary>
    /// Looks up the item sheet by reward_item_sheet_id and formats it with reward_item_count. An
    /// unknown sheet id yields empty reward text.
    /// </summary>
    private string GetRewardInfo(ZentaRix.PBBattlefieldStatInfo charInfo)
    {
        if (charInfo == null) return string.Empty;
        var itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(charInfo.reward_item_sheet_id);
        if (itemSheet == null) return string.Empty;
        return ClientRTextSupport.GetRewardRTextEx(itemSheet, charInfo.reward_item_count);
    }
}

#region BattlefieldDungeonPanel
/// <summary>
/// In-dungeon battlefield HUD. It shows a sliding rank list of each character's kills and score,
/// the user's own stats, both camps' scores against the victory target, up to MaxEnemyShowCount
/// enemy buttons for targeting, and an inspire button with its description and price.
/// </summary>
internal class UIBattleDungeonPanel : GameUIPanelBase
{
    public const int MaxEnemyShowCount = 10;
    /// <summary>
    /// True while the rank list sits at the left position. The b1 button toggles it and MoveWindow
    /// reads it.
    /// </summary>
    private bool mShowRankList = false;
    /// <summary>
    /// Inspire tier passed to both inspire sheet lookups. Nothing in this class changes it from 0.
    /// </summary>
    private int mInspireIndex = 0;

    private UIBattlefieldEnemy[] mEnemyBtns;

    private ExUIListViewTest mUIStatInfoList;
    private TweenPosition mWinTweenPosition;

    private UISlicedSprite mInss;
    private UISlicedSprite mOutss;
    private UILabel mLabelUserName;
    private UILabel mLabelUserkills;
    private UILabel mLabelUserScore;
    private ExUIRichLabel mLabelAllyScore;
    private ExUIRichLabel mLabelEnemyScore;
    /// <summary>
    /// Tween endpoints captured from the prefab in Awake. The prefab's to becomes the left
    /// position, used while mShowRankList is true; its from becomes the right position.
    /// </summary>
    private Vector3 mPositionLeft = Vector3.zero;
    private Vector3 mPositionRight = Vector3.zero;
    private UILabel mLabelDescription;
    private ExUIRichLabel mLabelInspirePrice;

    private GameObject mObjEnemyRoot;

    private void Awake()
    {
        var callBtn = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (null == callBtn)
        {
            Debug.LogError("can't find win obj in UIBattleCalculatePanel");
            return;
        }

        var showBtn = ObjectCommon.GetChildExUIButton(callBtn, "b1");
        if (showBtn != null) showBtn.OnButtonClick = OnRankClicked;
        showBtn = ObjectCommon.GetChildExUIButton(callBtn, "b_select");
        if (showBtn != null) showBtn.OnButtonClick = OnShowEnemyClicked;

        mInss = ObjectCommon.GetChildUISlicedSprite(callBtn, "b1/ss1");
        mOutss = ObjectCommon.GetChildUISlicedSprite(callBtn, "b1/ss2");
        // The tween is disabled and the window is snapped to its from point, so the panel opens at
        // the right position until MoveWindow plays a tween.
        mWinTweenPosition = ObjectCommon.GetChildComponent<TweenPosition>(callBtn, "lv1");
        if (mWinTweenPosition != null)
        {
            mWinTweenPosition.enabled = false;
            mPositionLeft = mWinTweenPosition.to;
            mPositionRight = mWinTweenPosition.from;
            mWinTweenPosition.gameObject.transform.localPosition = mWinTweenPosition.from;
        }

        mUIStatInfoList = ObjectCommon.GetChildExUIListViewTest(callBtn, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list");
        mLabelUserName = ObjectCommon.GetChildUILabel(callBtn, "lv1/l1");
        mLabelUserkills = ObjectCommon.GetChildUILabel(callBtn, "lv1/l2");
        mLabelUserScore = ObjectCommon.GetChildUILabel(callBtn, "lv1/l3");

        mObjEnemyRoot = ObjectCommon.GetChild(callBtn, "lv2", false);
        if (mObjEnemyRoot != null) mObjEnemyRoot.SetActive(false);
        // Ten wrappers are always created, and index i binds to child b_p(i+1). A wrapper whose
        // child is missing keeps no button, so its Flush sets no text.
        mEnemyBtns = new UIBattlefieldEnemy[MaxEnemyShowCount];
        for (int i = 0; i < MaxEnemyShowCount; ++i)
        {
            mEnemyBtns[i] = new UIBattlefieldEnemy();
            var btn = ObjectCommon.GetChild(callBtn, string.Format("lv2/b_p{0}", i + 1), false);
            if (btn != null) mEnemyBtns[i].Init(btn);
        }

        // Inspire and score widgets live under separate anchors. A missing anchor returns early,
        // which also skips the event subscriptions at the end of Awake.
        var inspireBtn = ObjectCommon.GetChild(gameObject, "Anchor1/Window", false);
        if (null == inspireBtn)
        {
            Debug.LogError("can't find win obj in UIBattleCalculatePanel");
            return;
        }
        showBtn = ObjectCommon.GetChildExUIButton(inspireBtn, "b_guwu/b1");
        if (showBtn != null) showBtn.OnButtonClick = OnInspireClicked;
        mLabelDescription = ObjectCommon.GetChildUILabel(inspireBtn, "b_guwu/l1");
        if (mLabelDescription != null) mLabelDescription.text = string.Empty;
        mLabelInspirePrice = ObjectCommon.GetChildRichLabel(inspireBtn, "b_guwu/rl1");
        if (mLabelInspirePrice != null) mLabelInspirePrice.text = string.Empty;

        var moneyObj = ObjectCommon.GetChild(gameObject, "Anchor2/Window", false);
        if (null == moneyObj)
        {
            Debug.LogError("can't find win obj in UIBattleCalculatePanel");
            return;
        }
        mLabelAllyScore = ObjectCommon.GetChildRichLabel(moneyObj, "money/rl1");
        if (mLabelAllyScore != null) mLabelAllyScore.text = string.Empty;
        mLabelEnemyScore = ObjectCommon.GetChildRichLabel(moneyObj, "money/rl2");
        if (mLabelEnemyScore != null) mLabelEnemyScore.text = string.Empty;

        // These pair with the removals in OnRemove. Stat changes redraw the scoreboard, calculate
        // opens the result panel, and deliver-material forwards a material id.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEBattleStatChange, OnStatChange);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEBattleCalculate, OnBattleCalculate);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEDeliverMaterial, OnDeliverMaterial);
    }

    public override void OnShow(object showParam = null)
    {
        // Flush fills the data, then MoveWindow plays the tween toward the side mShowRankList
        // currently selects.
        Flush();
        MoveWindow();
    }

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEBattleStatChange, OnStatChange);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEBattleCalculate, OnBattleCalculate);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEDeliverMaterial, OnDeliverMaterial);
    }

    public override void OnClose()
    {

    }

    public void OnStatChange(ClientEvent eve)
    {
        Flush();
    }

    private void CloseSelectEnemy()
    {
        if (mObjEnemyRoot == null) return;
        mObjEnemyRoot.SetActive(false);
    }

    private void Flush()
    {
        // Both the stat list and the user's own entry in it are required. If the user is not
        // found, nothing is redrawn, including the camp scores and inspire text.
        if (mUIStatInfoList == null) return;
        var statList = Singleton<BattlefieldManager>.GetInstance().GetBattlefieldStatInform();
        if (null == statList) return;

        var userInfo = Singleton<BattlefieldManager>.GetInstance().GetUserInfo(statList);
        if (userInfo == null) return;

        mUIStatInfoList.Clear();
        for (int i = 0; i < statList.Count; ++i)
        {
            var infoItem = mUIStatInfoList.AddElmToList<UIBattleStatInfoItem>();
            // Passing the user's camp id lets each row color itself: yellow for the user's camp,
            // red for the others.
            if (infoItem != null) infoItem.Flush(statList[i], userInfo.char_camp_id);
        }

        if (mLabelUserName != null) mLabelUserName.text = userInfo.char_name;
        if (mLabelUserScore != null) mLabelUserScore.text = userInfo.char_score.ToString();
        if (mLabelUserkills != null) mLabelUserkills.text = userInfo.char_kills.ToString();

        var victoryScore = Singleton<BattlefieldManager>.GetInstance().VictoryScore;
        if (mLabelAllyScore != null)
        {
            var score = Singleton<BattlefieldManager>.GetInstance().GetAllyTotalScore();
            // Shows progress toward the victory target. For example, an ally total of 350 with
            // VictoryScore 1000 reads 350/1000.
            mLabelAllyScore.text = string.Format("{0}/{1}", score, victoryScore);
        }
        if (mLabelEnemyScore != null)
        {
            var score = Singleton<BattlefieldManager>.GetInstance().GetEnemyTotalScore();
            mLabelEnemyScore.text = string.Format("{0}/{1}", score, victoryScore);
        }

        if (mLabelDescription != null) mLabelDescription.text = GetInspireDes();
        if (mLabelInspirePrice != null) mLabelInspirePrice.text = GetInspirePrice();
    }

    private string GetInspireDes()
    {
        // Both inspire lookups use the configured inspire list sheet, keyed by the current dungeon
        // sheet's name plus mInspireIndex. A missing list sheet gives empty text.
        var inspirelistSheet = Singleton<SheetManager>.GetInstance().GetInspireListSheet(xyjClient.Setting.DungeonInspireSheet);
        if (inspirelistSheet == null) return string.Empty;
        var dungeonName = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonSheet().sheetID.Name;
        return inspirelistSheet.GetInspireDescription(dungeonName, mInspireIndex);
    }

    private string GetInspirePrice()
    {
        var inspirelistSheet = Singleton<SheetManager>.GetInstance().GetInspireListSheet(xyjClient.Setting.DungeonInspireSheet);
        if (inspirelistSheet == null) return string.Empty;
        var dungeonName = Singleton<DungeonManager>.GetInstance().GetCurrentDungeonSheet().sheetID.Name;
        return inspirelistSheet.GetInspirePrice(dungeonName, mInspireIndex);
    }

    private void OnRankClicked()
    {
        // Flips the target side and replays the tween at once.
        mShowRankList = !mShowRankList;
        MoveWindow();
    }

    private void OnShowEnemyClicked()
    {
        if (mObjEnemyRoot == null) return;
        // The enemy picker toggles. Hiding it returns without touching the buttons; showing it
        // refreshes them from the current enemy list.
        bool show = !mObjEnemyRoot.activeSelf;
        mObjEnemyRoot.SetActive(show);
        if (!show) return;

        var enemyInfoList = Singleton<BattlefieldManager>.GetInstance().EnemyInfoList;
        if (null == enemyInfoList || mEnemyBtns == null) return;
        // Only the first min(10, enemy count) buttons are refreshed. With 4 enemies, buttons 5 to
        // 10 keep whatever they last showed. Each button gets CloseSelectEnemy, so choosing a
        // target also hides the picker.
        for (int i = 0; i < mEnemyBtns.Length && i < enemyInfoList.Count; ++i)
        {
            var btn = mEnemyBtns[i];
            if (btn == null) continue;
            var info = enemyInfoList[i];
            if (info == null) continue;
            btn.Flush(info, CloseSelectEnemy);
        }
    }

    public void MoveWindow()
    {
        // Both branches re-aim the tween and enable it. The two sprites under b1 swap so only one
        // is active per state.
        if (mWinTweenPosition == null || mInss == null || mOutss == null) return;
        if (mShowRankList)
        {
            mWinTweenPosition.from = mPositionRight;
            mWinTweenPosition.to = mPositionLeft;
            mWinTweenPosition.enabled = true;
            mInss.gameObject.SetActive(false);
            mOutss.gameObject.SetActive(true);
        }
        else
        {
            mWinTweenPosition.from = mPositionLeft;
            mWinTweenPosition.to = mPositionRight;
            mWinTweenPosition.enabled = true;
            mInss.gameObject.SetActive(true);
            mOutss.gameObject.SetActive(false);
        }
    }

    private void OnInspireClicked()
    {
        // The request goes through BattlefieldManager. The shown description and price change only
        // on a later Flush.
        Singleton<BattlefieldManager>.GetInstance().BattlefieldInspire();
    }

    private void OnBattleCalculate(ClientEvent eve)
    {
        // Opens the result panel, whose OnShow calls HideAllActivePanel.
        GameUIManager.instance.ShowWindow("PBC_BattleCalculate", true, null, null);
    }

    public void OnDeliverMaterial(ClientEvent eve)
    {
        // Copies every event parameter as a string. Only the first one is used, as the material
        // id.
        List<string> listParm = new List<string>();
        int count = eve.GetParametersCout();
        for (int i = 0; i < count; ++i)
        {
            string sParam = string.Empty;
            eve.GetParameterString(ref sParam, i);
            listParm.Add(sParam);
        }

        if (listParm.Count <= 0)
        {
            Debug.Log("npc even param error : DeliverMaterial");
            return;
        }

        // If the first parameter does not convert to an int, the exception is logged, id stays 0,
        // and DeliverMaterial is still called with 0.
        int id = 0;
        try
        {
            id = Convert.ToInt32(listParm[0]);
        }
        catch (Exception e)
        {
            DebugLog.LogException(e.Message.ToString());
        }

        Singleton<BattlefieldManager>.GetInstance().DeliverMaterial(id);
    }
}

/// <summary>
/// Rank list row showing name, kills and score, all colored by whether the character shares the
/// user's camp.
/// </summary>
internal class UIBattleStatInfoItem : EXUIListItemTest
{
    private ExUIRichLabel mLableName;
    private ExUIRichLabel mLableKills;
    private ExUIRichLabel mLableScore;

    public override void Init(GameObject obj)
    {
        if (null == obj) return;
        base.Init(obj);
        mLableName = ObjectCommon.GetChildRichLabel(obj, "rl1");
        mLableKills = ObjectCommon.GetChildRichLabel(obj, "rl2");
        mLableScore = ObjectCommon.GetChildRichLabel(obj, "rl3");
    }

    public override void Release()
    {
        mLableName = null;
        mLableKills = null;
        mLableScore = null;
    }

    public void Flush(ZentaRix.PBBattlefieldStatInfo charInfo, uint userCampId)
    {
        if (charInfo == null) return;
        var color = Color.red;
        if (charInfo.char_camp_id == userCampId) color = Color.yellow;
        if (mLableName != null)
        {
            // Names at or over DefaultNameLength are cut to that many characters plus "...". With
            // length 6, Warrior7 becomes Warrio..., and a name of exactly 6 characters also gains
            // the dots.
            var length = xyjClient.Setting.DefaultNameLength;
            if (charInfo.char_name.Length >= length)
                mLableName.text = charInfo.char_name.Substring(0, length) + "...";
            else
                mLableName.text = charInfo.char_name;
            mLableName.color = color;
        }
        if (mLableKills != null)
        {
            mLableKills.color = color;
            mLableKills.text = charInfo.char_kills.ToString();
        }
        if (mLableScore != null)
        {
            mLableScore.color = color;
            mLableScore.text = charInfo.char_score.ToString();
        }
    }
}

/// <summary>
/// Wraps one enemy picker button. It remembers an enemy's char_id and, on click, makes that entity
/// the user's selection.
/// </summary>
internal class UIBattlefieldEnemy
{
    /// <summary>
    /// 0 means no enemy is bound. OnClicked ignores clicks until Flush stores a nonzero char_id.
    /// </summary>
    private uint playerId = 0;
    private string playerName = null;
    private ExUIButton mBtn;
    private Common.CommonDelegateDefines.CommonVVDelegate mOnBtnClicked;

    public void Init(GameObject root)
    {
        if (root == null) return;
        mBtn = root.GetComponent<ExUIButton>();
        if (mBtn != null) mBtn.OnButtonClick = OnClicked;
    }

    public void Flush(ZentaRix.PBBattlefieldStatInfo info,Common.CommonDelegateDefines.CommonVVDelegate handle)
    {
        if (info == null) return;
        playerId = info.char_id;
        playerName = info.char_name;
        if (mBtn != null) mBtn.text = playerName;
        // The handler is replaced on every Flush, so only the most recent callback runs.
        mOnBtnClicked = handle;
    }

    /// <summary>
    /// Resets the binding, so later clicks are ignored because playerId is 0.
    /// </summary>
    public void Clear()
    {
        playerId = 0;
        playerName = string.Empty;
        mOnBtnClicked = null;
        if (mBtn == null) return;
        mBtn.text = string.Empty;
    }

    private void OnClicked()
    {
        if (playerId == 0) return;
        // Entity 0 is cast to UserEntity, and the target is found by dataset id. If either is
        // missing, the click aborts without calling the callback, so the picker stays open.
        var userEntity = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        if (userEntity == null) return;
        var targetEntity = Singleton<EntityManager>.GetInstance().GetEntityByDatasetId(playerId);
        if (targetEntity == null) return;
        userEntity.Selection = targetEntity.GetSlot();
        if(mOnBtnClicked != null) mOnBtnClicked();
    }
}
#endregion

#region BattlePushPanel
/// <summary>
/// Matchmaking wait panel. It shows the queued player count against the maximum and the remaining
/// countdown, with buttons that hide the panel or cancel the match.
/// </summary>
internal class UIBattlePushPanel : GameUIPanelBase
{
    private ExUIRichLabel mLeftTime;
    private ExUIRichLabel mPlayerCount;

    private void Awake()
    {
        var winObj = ObjectCommon.GetChild(gameObject, "Anchor/Window",false);
        if (null == winObj)
        {
            Debug.LogError("can't find win obj in UIBattlePushPanel");
            return;
        }
        mLeftTime = ObjectCommon.GetChildRichLabel(winObj, "lv1/l4");
        if (mLeftTime) mLeftTime.text = string.Empty;
        mPlayerCount = ObjectCommon.GetChildRichLabel(winObj, "lv1/l5");
        if (mPlayerCount) mPlayerCount.text = string.Empty;

        var callBtn = ObjectCommon.GetChildExUIButton(winObj, "bquit");
        if (callBtn) callBtn.OnButtonClick = OnQuitClick;

        callBtn = ObjectCommon.GetChildExUIButton(winObj, "lv0/b1");
        if (callBtn) callBtn.OnButtonClick = OnQuitClick;

        callBtn = ObjectCommon.GetChildExUIButton(winObj, "lv0/b1");
        if (callBtn) callBtn.OnButtonClick = OnQuitClick;

        callBtn = ObjectCommon.GetChildExUIButton(winObj, "lv0/b2");
        if (callBtn) callBtn.OnButtonClick = OnCancelMatchClick;

        // Player count changes arrive through GEActivityMatchChange, while Update polls the
        // countdown every frame.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEActivityMatchChange, OnChangePushInfo);
    }

    public override void OnShow(object showParam = null)
    {
        FlushPlayerCount();
        FlushMatchTime();
    }

    private void Update()
    {
        FlushMatchTime();
    }

    private void FlushPlayerCount()
    {
        if(mPlayerCount)
        {
            Color tColor = Color.white;
            var matchMemberCount = Singleton<BattlefieldManager>.GetInstance().MatchMemberCount;
            // The count turns red while below MatchOpenCount. With 3 queued, open count 5 and max
            // 10, it shows a red 3/10.
            if (matchMemberCount < Singleton<BattlefieldManager>.GetInstance().MatchOpenCount)
            {
                tColor = Color.red;
            }
            mPlayerCount.color = tColor;
            mPlayerCount.text = string.Format("{0}/{1}", matchMemberCount, Singleton<BattlefieldManager>.GetInstance().MatchMaxCount);
        }
    }

    private void FlushMatchTime()
    {
        if (mLeftTime)
        {
            int leftTime = Singleton<BattlefieldManager>.GetInstance().MatchCountDown;
            // Negative countdowns are clamped to 0 so the text never shows negative time.
            if (leftTime < 0)
            {
                leftTime = 0;
            }
            string str = Singleton<CountDownManager>.GetInstance().GetSecondMinuteHourStr(leftTime);
            mLeftTime.color = Color.green;
            mLeftTime.text = Singleton<CountDownManager>.GetInstance().GetSecondMinuteHourStr(leftTime);
        }
    }
    
    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEActivityMatchChange, OnChangePushInfo);
    }

    public override void OnClose()
    {
    }

    private void OnQuitClick()
    {
        // Only hides the window. Cancelling the queue is left to OnCancelMatchClick.
        GameUIManager.instance.ShowWindow("PBP_BattlePush", false, null, null);
    }

    private void OnCancelMatchClick()
    {
        Singleton<BattlefieldManager>.GetInstance().OnCancelMatch();
    }

    private void OnChangePushInfo(ClientEvent eve)
    {
        FlushPlayerCount();
    }
}
#endregion

#region PanelBattlePush
//branch item
internal class UIBranchItem
{
    public ExUICheckbox mCheckBox;
    private UILabel mLineLabel;
    /// <summary>
    /// Line number shown in the label. It defaults to 1 and is a byte, so SetButtonText accepts
    /// only 0 to 255.
    /// </summary>
    private byte mLine;
    private GameObject clickObj;

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="rootGroup">check 的 radioButtonRoot.确保唯一性</param>
    public void Init(GameObject obj, GameObject rootGroup)
    {
        mCheckBox = ObjectCommon.GetChildComponent<ExUICheckbox>(obj, "Background");
        if (mCheckBox != null)
        {
            mCheckBox.onClickEvent += OnChangeBranch;
        }

        mLine = 1;
        mLineLabel = ObjectCommon.GetChildUILabel(obj, "l1");
        if (mLineLabel != null)
        {
            // The label text is the number followed by the localized Line string.
            mLineLabel.text = mLine + T3StringManager.StringManagerParser.instance().GetStaticStringVal("Line");
        }

        mCheckBox.radioButtonRoot = rootGroup.transform;
        mCheckBox.isChecked = false;

        // Clicking the ss0 child also checks the box, through OnSelectCheck.
        clickObj = ObjectCommon.GetChild(obj, "ss0", false);
        if (clickObj != null)
        {
            UIEventListener tUIEventListener = UIEventListener.Get(clickObj);
            tUIEventListener.onClick = OnSelectCheck;
        }
    }

    public void OnChangeBranch()
    {
        // Re-checks the box if a click left it unchecked, so clicking a checked item cannot clear
        // it. SetCheck(false) can still clear it.
        if (!mCheckBox.isChecked)
        {
            mCheckBox.isChecked = true;
            return;
        }
    }

    public void SetButtonText(string str)
    {
        try
        {
            mLine = Convert.ToByte(str);
        }
        catch (Exception e)
        {
            Debug.LogWarning("convert line to number error!" + e.ToString());
            mLine = 1;
        }

        if (mLineLabel != null)
        {
            mLineLabel.text = mLine + T3StringManager.StringManagerParser.instance().GetStaticStringVal("Line");
        }
    }

    public void SetCheck(bool state)
    {
        mCheckBox.isChecked = state;
    }

    /// <summary>
    /// Only ever checks the box; unchecking is left to SetCheck.
    /// </summary>
    private void OnSelectCheck(GameObject go)
    {
        if (mCheckBox != null)
        {
            mCheckBox.isChecked = true;
        }
            
    }
}
#endregion
