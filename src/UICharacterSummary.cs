/*
 * Draws one character slot in a selection list in one of three modes: a normal character, a
 * character pending deletion, or an empty "create" slot. Init finds the child widgets and hides
 * both the normal and delete groups. UpdateDataWithSummary stores a CharSummary, writes name,
 * level and role into both label sets, then ChangeSummary picks which group shows. The stored
 * summary is the shared state: null means create mode, and UpdateCountDown ticks its
 * DeleteCountDown only while the character is being deleted. A tab click reports mSlot through
 * mClicked.
 */
using UnityEngine;
using FenteDex;
using Common;
using T3Sheets;
using T3StringManager;

internal class UICharacterSummary : EXUIListItemTest
{
    private ExUIRichLabel mNameLabel;
    private ExUIRichLabel mLevelLabel;
    private ExUIRichLabel mRoleLabel;
    private UISlicedSprite mHeadSprite;
    private ExUIRichLabel mDelNameLabel;
    private ExUIRichLabel mDelLevelLabel;
    private ExUIRichLabel mDelRoleLabel;
    private UISlicedSprite mDelHeadSprite;
    private GameObject mNormalObj;
    private GameObject mDelObj;
    private ExUIRichLabel mCreateLabel;
    private ExUITab mTab;
    public ByteDelegate mClicked;
    /// <summary>
    /// Value handed to mClicked on a tab click; it stays 3 unless the owner assigns another.
    /// </summary>
    public byte mSlot = 3;
    private UILabel mDeleteCharacterTime;
    private CharSummary mCharSummary;

    public UICharacterSummary()
    {
        return;
    }

    /// <summary>
    /// With mClicked cleared, a later tab click reaches OnTabClicked but calls nothing.
    /// </summary>
    public override void Release()
    {
        mNameLabel = null;
        mLevelLabel = null;
        mRoleLabel = null;
        mCreateLabel = null;
        mTab = null;
        mClicked = null;
        mDeleteCharacterTime = null;
        mCharSummary = null;
        base.Release();
        return;
    }

    public override void Init(GameObject obj)
    {
        // A null object returns before base.Init, so nothing is bound and every later null check
        // skips its widget.
        if (obj == null)
        {
            return;
        }
        base.Init(obj);
        // Both groups start hidden; only ChangeSummary or DrawAsCreateTab makes one visible.
        this.mNormalObj = ObjectCommon.GetChild(obj, "nomal", false);
        if (this.mNormalObj != null)
        {
            this.mNormalObj.SetActive(false);
        }
        this.mDelObj = ObjectCommon.GetChild(obj, "delete", false);
        if (this.mDelObj != null)
        {
            this.mDelObj.SetActive(false);
        }
        // The "nomal" and "delete" paths mirror each other; the delete labels later copy their
        // text from the normal ones.
        this.mNameLabel = ObjectCommon.GetChildRichLabel(obj, "nomal/$rcname");
        this.mLevelLabel = ObjectCommon.GetChildRichLabel(obj, "nomal/$rclevel");
        this.mRoleLabel = ObjectCommon.GetChildRichLabel(obj, "nomal/$rczhiye");
        this.mHeadSprite = ObjectCommon.GetChildUISlicedSprite(obj, "nomal/head");
        this.mDelNameLabel = ObjectCommon.GetChildRichLabel(obj, "delete/$rcname");
        this.mDelLevelLabel = ObjectCommon.GetChildRichLabel(obj, "delete/$rclevel");
        this.mDelRoleLabel = ObjectCommon.GetChildRichLabel(obj, "delete/$rczhiye");
        this.mDelHeadSprite = ObjectCommon.GetChildUISlicedSprite(obj, "delete/head");
        // The time label and the create label sit directly under the root, outside both groups, so
        // toggling the groups does not hide them.
        this.mDeleteCharacterTime = ObjectCommon.GetChildUILabel(obj, "ltime");
        this.mCreateLabel = ObjectCommon.GetChildRichLabel(obj, "$rccreat");
        // The tab is on the root object itself, and its click runs OnTabClicked.
        this.mTab = obj.GetComponent<ExUITab>();
        if (this.mTab != null)
        {
            this.mTab.OnClickHandler = new ExUITab.VoidDelegate(this.OnTabClicked);
        }
        return;
    }

    public void UpdateDataWithSummary(CharSummary characterSummary)
    {
        // The summary is stored before the null check, so passing null clears it, but the slot is
        // not redrawn until ChangeSummary or DrawAsCreateTab runs.
        this.mCharSummary = characterSummary;
        if (characterSummary == null)
        {
            return;
        }
        if (this.mCreateLabel != null)
        {
            // A slot holding a character hides the create prompt.
            this.mCreateLabel.gameObject.SetActive(false);
        }
        if (this.mLevelLabel != null)
        {
            // For level 35 this gives the localized "Level" string, a colon, a space and 35.
            this.mLevelLabel.text = string.Format("{0}: {1}", StringManagerParser.instance().GetStaticStringVal("Level"), characterSummary.Level);
            if (this.mDelLevelLabel != null)
            {
                // The delete copy is written only inside this block, so it is updated only when
                // the normal label exists.
                this.mDelLevelLabel.text = this.mLevelLabel.text;
            }
        }
        if (this.mNameLabel != null)
        {
            this.mNameLabel.text = characterSummary.Name;
            if (this.mDelNameLabel != null)
            {
                this.mDelNameLabel.text = this.mNameLabel.text;
            }
        }
        if (this.mRoleLabel != null)
        {
            // Each of the four races maps to one role whose ERole name is the string key; any
            // other race value leaves the role text empty.
            ERace race = (ERace)characterSummary.VisualPropC.Race;
            switch (race)
            {
                case ERace.Human:
                {
                    this.mRoleLabel.text = StringManagerParser.instance().GetStaticStringVal(ERole.WuSheng.ToString());
                    break;
                }
                case ERace.Immortal:
                {
                    this.mRoleLabel.text = StringManagerParser.instance().GetStaticStringVal(ERole.XianYi.ToString());
                    break;
                }
                case ERace.Ogre:
                {
                    this.mRoleLabel.text = StringManagerParser.instance().GetStaticStringVal(ERole.WuLing.ToString());
                    break;
                }
                case ERace.Fyros:
                {
                    this.mRoleLabel.text = StringManagerParser.instance().GetStaticStringVal(ERole.FeiYu.ToString());
                    break;
                }
                default:
                {
                    this.mRoleLabel.text = string.Empty;
                    break;
                }
            }
            if (this.mDelRoleLabel != null)
            {
                this.mDelRoleLabel.text = this.mRoleLabel.text;
            }
        }
        // Runs last, so whichever group becomes visible already holds the same text as the other.
        this.ChangeSummary();
        return;
    }

    /// <summary>
    /// Acts only for a character in the deleting state. With isCountDown false it only refreshes
    /// the text; with true it first subtracts CountDownPerTime, so 120 with the default 1 becomes
    /// 119.
    /// </summary>
    public void UpdateCountDown(bool isCountDown, int CountDownPerTime = 1)
    {
        if (this.mCharSummary == null)
        {
            return;
        }
        if (this.mCharSummary.LoginState != TLoginState.TLoginState_Deleting)
        {
            return;
        }
        if (isCountDown)
        {
            CharSummary charSummary = this.mCharSummary;
            // Writes into the stored CharSummary object, so every holder of that same reference
            // sees the reduced count.
            charSummary.DeleteCountDown -= CountDownPerTime;
        }
        if (this.mDeleteCharacterTime != null)
        {
            this.mDeleteCharacterTime.text = CountDownManager.GetInstance().GetSecondMinuteHourStr(this.mCharSummary.DeleteCountDown);
        }
        return;
    }

    /// <summary>
    /// Null summary gives create mode. A non-deleting character shows the normal group with label
    /// colour change on and a race and sex head; a deleting one shows the delete group with colour
    /// change off.
    /// </summary>
    public void ChangeSummary()
    {
        if (this.mCharSummary == null)
        {
            this.DrawAsCreateTab();
            return;
        }
        if (this.mCharSummary.LoginState != TLoginState.TLoginState_Deleting)
        {
            if (this.mDelObj != null)
            {
                this.mDelObj.SetActive(false);
            }
            if (this.mNormalObj != null)
            {
                this.mNormalObj.SetActive(true);
            }
            if (this.mTab != null)
            {
                // The normal group enables the tab's label colour change, and the deleting branch
                // turns it off.
                this.mTab.IsChangeLabelColor = true;
            }
            if (this.mHeadSprite != null)
            {
                this.mHeadSprite.spriteName = this.GetHeadSpriteName((ERace)this.mCharSummary.VisualPropC.Race, (ESex)this.mCharSummary.VisualPropC.Sex, false);
            }
        }
        else
        {
            if (this.mDelObj != null)
            {
                this.mDelObj.SetActive(true);
            }
            if (this.mNormalObj != null)
            {
                this.mNormalObj.SetActive(false);
            }
            if (this.mTab != null)
            {
                this.mTab.IsChangeLabelColor = false;
            }
            if (this.mDelHeadSprite != null)
            {
                // Passing true makes GetHeadSpriteName return "none", so the delete head always
                // gets that sprite.
                this.mDelHeadSprite.spriteName = this.GetHeadSpriteName((ERace)this.mCharSummary.VisualPropC.Race, (ESex)this.mCharSummary.VisualPropC.Sex, true);
            }
        }
        return;
    }

    /// <summary>
    /// Only the tab's pressed flag changes; the summary and the visible group stay as they are.
    /// </summary>
    public void SetTabState(bool active)
    {
        if (this.mTab != null)
        {
            this.mTab.pressed = active;
        }
        return;
    }

    public void DrawAsCreateTab()
    {
        // Clearing the summary makes UpdateCountDown do nothing and keeps ChangeSummary in create
        // mode.
        this.mCharSummary = null;
        if (this.mCreateLabel != null)
        {
            // The old label text is left as it was but hidden, because both groups are
            // deactivated.
            this.mCreateLabel.gameObject.SetActive(true);
        }
        if (this.mDelObj != null)
        {
            this.mDelObj.SetActive(false);
        }
        if (this.mNormalObj != null)
        {
            this.mNormalObj.SetActive(false);
        }
        return;
    }

    private void OnTabClicked()
    {
        if (this.mClicked != null)
        {
            // Passing mSlot lets one handler shared by several slots tell them apart.
            this.mClicked(this.mSlot);
        }
        return;
    }

    /// <summary>
    /// Returns the class prefix plus "_g_p" for female or "_b_p" for male, for example Immortal
    /// female gives "xianyi_g_p". Any other sex or race, or isDelete, gives "none".
    /// </summary>
    private string GetHeadSpriteName(ERace race, ESex sex, bool isDelete)
    {
        if (isDelete)
        {
            return "none";
        }
        if (race == ERace.Human)
        {
            if (sex == ESex.Female)
            {
                return "wusheng_g_p";
            }
            if (sex == ESex.Male)
            {
                return "wusheng_b_p";
            }
            return "none";
        }
        if (race == ERace.Immortal)
        {
            if (sex == ESex.Female)
            {
                return "xianyi_g_p";
            }
            if (sex == ESex.Male)
            {
                return "xianyi_b_p";
            }
            return "none";
        }
        if (race == ERace.Ogre)
        {
            if (sex == ESex.Female)
            {
                return "wuling_g_p";
            }
            if (sex == ESex.Male)
            {
                return "wuling_b_p";
            }
            return "none";
        }
        if (race == ERace.Fyros)
        {
            if (sex == ESex.Female)
            {
                return "feiyu_g_p";
            }
            if (sex == ESex.Male)
            {
                return "feiyu_b_p";
            }
            return "none";
        }
        return "none";
    }
}
