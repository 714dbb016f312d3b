/*
 * Drives one shortcut-bar icon bound to a Shortcut: it draws the icon, triggers the shortcut on
 * click, drag or held press, and renders cooldown as a gray overlay whose fillAmount falls toward
 * 0. Reset binds the Shortcut and registers callbacks on it, through which the Shortcut reaches
 * OnShortcutChanged, OnUseItem and the cost check, and OnShortcutChanged adds ResetCDTime. Phrase
 * cooldowns use mTimeCD as the full length, item cooldowns use MAX_ITEM_CD, and Update recomputes
 * the fill each frame. Medicine items also listen for auto-use and low HP/MP events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenraLix;
using T3Sheets;
using FenteDex;
using Common;

public class ShorttcutButton : UIDragableIcon
{
    private ExUIButton mClickButton;
    private UISlicedSprite mGraySprite;
    /// <summary>
    /// Full cooldown length for the current phrase and the divisor for its overlay fill; 0 means no
    /// phrase cooldown is being drawn.
    /// </summary>
    private float mTimeCD;
    /// <summary>
    /// Selects whether Update tracks the phrase's GroupTime or its CDTime.
    /// </summary>
    private bool mIsGroupCD;
    private FenteDex.Phrase mPhrase;
    private GameObject mXpSprite;
    private GameObject mEffect;
    private UISpriteAnimationEx mSpriteAnimaEx;
    public FenteDex.Shortcut mShortcut;
    /// <summary>
    /// Together with mPressed, makes Update call OnSpring every frame while the icon is held.
    /// </summary>
    protected bool mRunSpring;
    protected bool mPressed;
    /// <summary>
    /// Item cooldown length in seconds; Awake replaces this default with Setting.MaxItemCD.
    /// </summary>
    private float MAX_ITEM_CD = 6f;

    private void OnDisable()
    {
        // Cleared so a press left over from before disabling does not keep Update springing after
        // re-enable.
        this.mPressed = false;
        if (this.mSpriteAnimaEx != null)
        {
            this.mSpriteAnimaEx.EndSpriteAnimation();
        }
        this.ClearItem();
    }

    private void OnEnable()
    {
        // A phrase cooldown that ended while the icon was disabled leaves the overlay up, because
        // Update did not run; this clears it.
        if (this.mPhrase != null && this.mPhrase.CDTime <= 0f)
        {
            this.mTimeCD = 0f;
            if (this.mGraySprite != null)
            {
                this.mGraySprite.gameObject.SetActive(false);
            }
            if (this.mGraySprite != null && this.mGraySprite.material != null)
            {
                this.mGraySprite.fillAmount = 0f;
            }
        }
        // OnShortcutChanged skips work while the object is inactive, so changes made meanwhile are
        // applied here.
        this.OnShortcutChanged();
    }

    private void Awake()
    {
        this.mXpSprite = ObjectCommon.GetChild(base.gameObject, "pg", false);
        GameObject child = ObjectCommon.GetChild(base.gameObject, "effect", false);
        if (child != null)
        {
            // The stock sprite animation is swapped for UISpriteAnimationEx, set to 0.15 s per
            // loop and stopped until a cooldown ends.
            UISpriteAnimation component = child.GetComponent<UISpriteAnimation>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component);
            }
            this.mSpriteAnimaEx = child.AddComponent<UISpriteAnimationEx>();
            if (this.mSpriteAnimaEx != null)
            {
                this.mSpriteAnimaEx.secondPerLoop = 0.15f;
                this.mSpriteAnimaEx.EndSpriteAnimation();
            }
        }
        this.mEffect = ObjectCommon.GetChild(base.gameObject, "effect0", false);
        GameObject child2 = ObjectCommon.GetChild(base.gameObject, "ss3", false);
        if (child2 != null)
        {
            this.spirteIcon = (child2.GetComponent(typeof(UISlicedSprite)) as UISlicedSprite);
        }
        this.mClickButton = ObjectCommon.GetChildExUIButton(base.gameObject, "b1");
        if (this.mClickButton != null)
        {
            this.mClickButton.OnDragSpringTop = new TmUiEvent(this.OnDragSpringTop);
            this.mClickButton.OnDragSpringBottom = new TmUiEvent(this.OnDragSpringBottom);
            this.mClickButton.OnButtonClick = new TmUiEvent(this.OnClickXpButton);
            SendEventBase component2 = this.mClickButton.gameObject.AddComponent<SendEventBase>();
            if (component2 != null)
            {
                component2.trigger = SendEventBase.Trigger.OnClick;
                component2.SetDelegate(new SendEventBase.VoidDelegate(this.OnMouseClick));
            }
        }
        // The gray overlay is fetched only when the gray texture object exists in the scene;
        // otherwise mGraySprite stays null and every overlay step is skipped.
        GameObject gameObject = GameObject.Find(PkgSetting.PkgAtlasGrayTexturePath);
        if (gameObject != null)
        {
            GameObject child3 = ObjectCommon.GetChild(base.gameObject, "ss4", false);
            if (child3 != null)
            {
                this.mGraySprite = child3.GetComponent<UISlicedSprite>();
                this.mGraySprite.fillAmount = 0f;
            }
        }
        this.MAX_ITEM_CD = Setting.MaxItemCD;
    }

    private void OnClickXpButton()
    {
        // Clicking acts only for slot 0, and not while its phrase is cooling down; it then
        // triggers like a bottom drag.
        if (this.mShortcut == null || this.mShortcut.Slot != 0)
        {
            return;
        }
        if (this.mShortcut.ShortcutType == EntitySheet.SheetType.Sphrase && this.mPhrase != null && this.mPhrase.CDTime > 0f)
        {
            return;
        }
        this.OnDragSpringBottom();
    }

    protected override void OnIconDestroy()
    {
        this.mClickButton = null;
        this.mGraySprite = null;
        this.mTimeCD = 0f;
        this.mIsGroupCD = false;
        this.mPhrase = null;
        this.mXpSprite = null;
        this.mSpriteAnimaEx = null;
        this.mShortcut = null;
        this.mRunSpring = false;
        this.mPressed = false;
        this.mEffect = null;
        // Removes both event handlers that AddItemEvent may have added, so a destroyed icon gets
        // no more item events.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUSEITEMEX, new ClientEventManager.VoidDelegate(this.AutoUseItem));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUserHpOrMpTooLow, new ClientEventManager.VoidDelegate(this.UseItemEffect));
        base.OnIconDestroy();
    }

    public void SetRunSpring(bool runSpring)
    {
        this.mRunSpring = runSpring;
    }

    protected override void OnItemPress(bool isPressed)
    {
        this.mPressed = isPressed;
        base.OnItemPress(isPressed);
    }

    protected override void OnReplace(UIInventoryIndex index)
    {
        // Passes the dragged source's grid and index first, then this icon's own, to the shortcut
        // manager.
        Singleton<ShortcutManager>.GetInstance().OnReplace(index.gridtype, index.index, this.mIndex.gridtype, this.mIndex.index);
    }

    private void UseItemEffect(ClientEvent eve)
    {
        if (this.mEffect == null)
        {
            return;
        }
        bool active = false;
        // The event's first bool parameter switches the effect on or off.
        eve.GetParameterBool(ref active, 0);
        this.mEffect.SetActive(active);
    }

    private void AutoUseItem(ClientEvent eve)
    {
        // Goes through OnSpring, so the slot 0, cooldown and invalid-type checks still apply.
        this.OnSpring();
    }

    private void AddItemEvent()
    {
        if (this.mShortcut == null)
        {
            return;
        }
        // The stored sheet id is resolved to an item sheet; only Medicine items get the auto-use
        // and low HP/MP listeners.
        uint skillID = (uint)FenteDex.RSingleton<DBRoot>.GetInstance().GetValue32(this.mShortcut.mSheetID);
        ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(skillID);
        if (itemSheet == null || itemSheet.mSheetType != EntitySheet.SheetType.Item || itemSheet.m_ItemType != TItemType.Medicine)
        {
            return;
        }
        // Each handler is removed before it is added, so repeated calls leave one registration as
        // long as removal matches an equal delegate.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUSEITEMEX, new ClientEventManager.VoidDelegate(this.AutoUseItem));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUSEITEMEX, new ClientEventManager.VoidDelegate(this.AutoUseItem));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUserHpOrMpTooLow, new ClientEventManager.VoidDelegate(this.UseItemEffect));
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUserHpOrMpTooLow, new ClientEventManager.VoidDelegate(this.UseItemEffect));
    }

    public void OnShortcutChanged()
    {
        // Inactive icons are skipped; OnEnable calls this again when the icon becomes active.
        if (base.gameObject == null || !base.gameObject.activeInHierarchy)
        {
            return;
        }

        if (this.mShortcut != null)
        {
            this.mShortcut.OnCDTimeChanged = new FenteDex.Shortcut.CDTimeChanged(this.ResetCDTime);
            // The icon is redrawn only when both atlas and icon names are non-empty.
            if (this.mShortcut.Atlas != string.Empty && this.mShortcut.Icon != string.Empty)
            {
                this.FlushItemIcon(this.mShortcut.Atlas, this.mShortcut.Icon, false);
            }

            // Both item listeners are dropped first so a slot that no longer holds a medicine item
            // stops receiving its events; the Item case adds them back.
            FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUSEITEMEX, new ClientEventManager.VoidDelegate(this.AutoUseItem));
            FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUserHpOrMpTooLow, new ClientEventManager.VoidDelegate(this.UseItemEffect));
            switch (this.mShortcut.ShortcutType)
            {
                case EntitySheet.SheetType.Sphrase:
                    // Phrase shortcuts cache the phrase of this slot; cooldown, click and tooltip
                    // code read it from mPhrase.
                    this.mPhrase = Singleton<PhraseManager>.GetInstance().GetPhraseBySlot(this.mShortcut.Slot);
                    break;
                case EntitySheet.SheetType.Item:
                    this.AddItemEvent();
                    this.mPhrase = null;
                    break;
                case EntitySheet.SheetType.Invalid:
                    this.mPhrase = null;
                    // An invalid shortcut clears the icon and stops cooldown callbacks from
                    // reaching ResetCDTime.
                    this.ClearItem();
                    if (this.mShortcut != null)
                    {
                        this.mShortcut.OnCDTimeChanged = null;
                    }
                    break;
                default:
                    this.mPhrase = null;
                    break;
            }
        }
        else
        {
            this.ClearItem();
            if (this.mShortcut != null)
            {
                this.mShortcut.OnCDTimeChanged = null;
            }
            this.mPhrase = null;
        }
    }

    private void OnUseItem()
    {
        if (this.mShortcut != null && this.mShortcut.ShortcutType == EntitySheet.SheetType.Item)
        {
            if (this.mGraySprite != null)
            {
                this.mGraySprite.gameObject.SetActive(true);
            }
            // Starts the item cooldown at full length: with MAX_ITEM_CD 6 the overlay fill begins
            // at 6 / 6 = 1, and Update redraws it from ItemCDTime each frame.
            this.mShortcut.ItemCDTime = this.MAX_ITEM_CD;
        }
    }

    public void Reset(FenteDex.Shortcut shortcut)
    {
        this.mShortcut = shortcut;
        // A null shortcut is stored but no callbacks are registered; Reset itself does not redraw,
        // OnShortcutChanged does.
        if (this.mShortcut == null)
        {
            return;
        }
        if (this.mEffect != null)
        {
            this.mEffect.SetActive(false);
        }
        // Places this icon in the shortcut grid at the shortcut's own index, which OnReplace
        // reports as the target.
        this.mIndex.gridtype = TInventory.ShortcutList;
        this.mIndex.index = shortcut.ShortcutIndex;
        this.mShortcut.OnShortcutChanged = new FenteDex.Shortcut.ShortcutChanged(this.OnShortcutChanged);
        this.mShortcut.OnCostValidate = new FenteDex.Shortcut.CostValidate(this.SetIconDisableCol);
        this.mShortcut.OnUseItem = new FenteDex.Shortcut.UseItem(this.OnUseItem);
    }

    public void ChangeFlushMagicEffect(GameObject effectObj)
    {
        if (null == base.gameObject || null == effectObj)
        {
            return;
        }
        // The ready effect concerns only slot 0 phrase shortcuts; anything else hides it along
        // with the XP sprite.
        if (this.mShortcut == null || this.mPhrase == null || this.mShortcut.ShortcutType != EntitySheet.SheetType.Sphrase || this.mShortcut.Slot != 0)
        {
            effectObj.SetActive(false);
            if (this.mXpSprite != null)
            {
                this.mXpSprite.SetActive(false);
            }
            return;
        }
        // Ready means CDTime exactly 0, so any positive remainder still counts as cooling.
        if (this.mPhrase.CDTime == 0f)
        {
            effectObj.SetActive(true);
            if (this.mXpSprite != null)
            {
                this.mXpSprite.SetActive(true);
            }
            if (null != this.mClickButton)
            {
                this.mClickButton.direction = ExUIButton.Direction.Vertical;
            }
        }
        else
        {
            effectObj.SetActive(false);
            if (this.mXpSprite != null)
            {
                this.mXpSprite.SetActive(false);
            }
            if (null != this.mClickButton)
            {
                this.mClickButton.direction = ExUIButton.Direction.None;
            }
        }
    }

    private void OnDragSpringTop()
    {
        bool pvP = Singleton<DungeonManager>.GetInstance().GetPvP();
        bool flag = Singleton<DungeonManager>.GetInstance().GetDunType() == TDungeonType.CangQiongPK;
        // In PvP the XP skill is refused unless the dungeon type is CangQiongPK.
        if (pvP && !flag)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_XPSKILL_FORBID");
        }
        else if (this.mShortcut != null && this.mShortcut.ShortcutType != EntitySheet.SheetType.Invalid)
        {
            // Top drag passes 0 and bottom drag passes 1 as the first OnSpring argument; both pass
            // true.
            this.mShortcut.OnSpring(0, true);
        }
    }

    private void OnDragSpringBottom()
    {
        bool pvP = Singleton<DungeonManager>.GetInstance().GetPvP();
        bool flag = Singleton<DungeonManager>.GetInstance().GetDunType() == TDungeonType.CangQiongPK;
        if (pvP && !flag)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PVP_XPSKILL_FORBID");
        }
        else if (this.mShortcut != null && this.mShortcut.ShortcutType != EntitySheet.SheetType.Invalid)
        {
            this.mShortcut.OnSpring(1, true);
        }
    }

    public override void OnSpring()
    {
        if (this.mShortcut == null)
        {
            return;
        }
        // Slot 0 is excluded here; it is triggered through the drag and click handlers instead.
        if (this.mShortcut.Slot == 0)
        {
            return;
        }
        if (this.mShortcut.ShortcutType == EntitySheet.SheetType.Sphrase && this.mPhrase != null)
        {
            // A phrase is blocked while either its own cooldown or its group cooldown is running.
            if (this.mPhrase.CDTime > 0f || this.mPhrase.GroupTime > 0f)
            {
                return;
            }
        }
        int id = RSingleton<DBRoot>.GetInstance().GetValue32(this.mShortcut.mSheetID);
        ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetSheetByID((uint)id) as ItemSheet;
        // An item on cooldown is blocked only when its sheet is found and is not a WorldBuff;
        // WorldBuff items and unresolved sheets still go through.
        if (this.mShortcut.ShortcutType == EntitySheet.SheetType.Item && this.mShortcut.ItemCDTime > 0f)
        {
            if (itemSheet != null && itemSheet.m_ItemType != TItemType.WorldBuff)
            {
                return;
            }
        }
        if (this.mShortcut.ShortcutType != EntitySheet.SheetType.Invalid)
        {
            this.mShortcut.OnSpring(0, false);
        }
    }

    public override void OnDiscardItem()
    {
    }

    public void ResetCDTime(float maxTime, float curTime, bool isGroupCD = false)
    {
        // Cooldown callbacks are ignored without a phrase; item overlays are driven by ItemCDTime
        // instead.
        if (this.mPhrase == null)
        {
            return;
        }
        this.mIsGroupCD = isGroupCD;
        if (this.mGraySprite != null)
        {
            this.mGraySprite.gameObject.SetActive(true);
        }
        // When curTime is positive and mTimeCD exceeds the phrase's CDTime, the difference is
        // added: mTimeCD 10, CDTime 4, maxTime 8 gives 8 + (10 - 4) = 14; otherwise mTimeCD
        // becomes maxTime.
        if (curTime > 0f && this.mTimeCD > this.mPhrase.CDTime)
        {
            this.mTimeCD = maxTime + (this.mTimeCD - this.mPhrase.CDTime);
        }
        else
        {
            this.mTimeCD = maxTime;
        }
        // Both zero means nothing is cooling, so the fill is cleared at once.
        if (this.mTimeCD == 0f && this.mTimeCD == this.mPhrase.CDTime && this.mGraySprite != null && this.mGraySprite.material != null)
        {
            this.mGraySprite.fillAmount = 0f;
        }
    }

    private void Update()
    {
        // Held-press repeat; OnSpring's own cooldown checks keep it from firing while cooling.
        if (this.mRunSpring && this.mPressed)
        {
            this.OnSpring();
        }
        // The item branch runs only while the overlay is visible; an item with the overlay hidden
        // falls to the phrase branch, which returns because mPhrase is null for items.
        if (this.mShortcut != null && this.mShortcut.ShortcutType == EntitySheet.SheetType.Item && this.mGraySprite != null && this.mGraySprite.gameObject.activeSelf)
        {
            if (this.mGraySprite != null && this.mGraySprite.material != null)
            {
                if (this.mShortcut.ItemCDTime != 0f)
                {
                    // With MAX_ITEM_CD 6 and ItemCDTime 3 the fill is 3 / 6 = 0.5; the clamp holds
                    // longer cooldowns at 1.
                    this.mGraySprite.fillAmount = Mathf.Clamp01(this.mShortcut.ItemCDTime / this.MAX_ITEM_CD);
                }
                else
                {
                    this.mGraySprite.fillAmount = 0f;
                }
            }
        }
        else
        {
            if (this.mTimeCD == 0f || this.mPhrase == null)
            {
                return;
            }
            // Tracks GroupTime or CDTime depending on how the last ResetCDTime call was flagged.
            if (this.mIsGroupCD)
            {
                this.SetGraySprite(this.mPhrase.GroupTime);
            }
            else
            {
                this.SetGraySprite(this.mPhrase.CDTime);
            }
        }
    }

    private void SetGraySprite(float cdTime)
    {
        // Treated as finished when the tracked time reaches 0 or exceeds mTimeCD; the overlay is
        // hidden and the ready animation plays.
        if (cdTime <= 0f || this.mTimeCD < cdTime)
        {
            this.mTimeCD = 0f;
            if (this.mGraySprite != null)
            {
                this.mGraySprite.gameObject.SetActive(false);
            }
            if (this.mGraySprite != null && this.mGraySprite.material != null)
            {
                this.mGraySprite.fillAmount = 0f;
            }
            if (this.mSpriteAnimaEx != null)
            {
                this.mSpriteAnimaEx.BeginSpriteAnimation();
            }
        }
        else if (this.mGraySprite != null && this.mGraySprite.material != null)
        {
            // Fill is remaining time over full length: cdTime 2.5 with mTimeCD 10 gives 0.25.
            this.mGraySprite.fillAmount = Mathf.Clamp01(cdTime / this.mTimeCD);
        }
    }

    public void OnItemGameUITooltip(bool show)
    {
        if (show && this.mShortcut != null)
        {
            string text = string.Empty;
            // Only phrase shortcuts build a tooltip; other types open none.
            if (this.mShortcut.ShortcutType == EntitySheet.SheetType.Sphrase)
            {
                PhraseManager instance = Singleton<PhraseManager>.GetInstance();
                FenteDex.Phrase phrase = instance.GetLearnedPhraseBySlot(this.mShortcut.Slot);
                FenteDex.Phrase phrase2 = null;
                // Slot 9 always shows a fixed phrase sheet instead of the learned phrase, and
                // shows nothing if that sheet is missing.
                if (this.mShortcut.Slot == 9)
                {
                    phrase = new FenteDex.Phrase();
                    PhraseSheet phraseSheet = Singleton<SheetManager>.GetInstance().GetPhraseSheet("fbs_067_01.sphrase");
                    if (phraseSheet == null)
                    {
                        return;
                    }
                    phrase.BuildPhrase(phraseSheet);
                }
                // A positive added level builds a second phrase from the sheet at base level plus
                // mAddLevel, so level 3 with 2 added uses the level 5 sheet.
                if (phrase != null && phrase.mAddLevel > 0 && phrase.GetSkillInfo() != null)
                {
                    PhraseSheet addedPhraseSheet = FenteDex.RealSingleton<PhraseSheetManager>.GetInstance().GetPhraseSheet(phrase.GetSkillInfo().ID,
                        phrase.GetSkillInfo().Level + phrase.mAddLevel);
                    if (addedPhraseSheet != null)
                    {
                        phrase2 = new FenteDex.Phrase();
                        phrase2.BuildPhrase(addedPhraseSheet);
                    }
                }
                // Without a boosted phrase the tooltip uses the base phrase and its top-right
                // text; otherwise the boosted phrase and the shortcut top-right text.
                if (phrase2 == null)
                {
                    text = instance.GetToolTipText(phrase, false);
                    List<string> list = new List<string>();
                    list.Add(text);
                    list.Add(instance.GetTooltipTopRightText(phrase));
                    List<string> tipList = list;
                    FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tipList, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
                }
                else
                {
                    text = instance.GetToolTipText(phrase2, false);
                    List<string> list = new List<string>();
                    list.Add(text);
                    list.Add(instance.GetShortcutToolTipTopRightText(phrase2));
                    List<string> tipList = list;
                    FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(tipList, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
                }
            }
        }
        else
        {
            GameUITooltip.HideUITooltip();
        }
    }

    public bool FindSamePhrase(FenteDex.Phrase phrase)
    {
        // Matches by skill id; false if either phrase is missing.
        return phrase != null && this.mPhrase != null && phrase.GetSkillID() == this.mPhrase.GetSkillID();
    }

    public FenteDex.Phrase GetPhrase()
    {
        return this.mPhrase;
    }
}
