/*
 * Draws one row of the borrow list: an offline magic weapon with its owner's name, level, battle
 * score, main skill and friend status, and asks for confirmation before selecting it. Init binds
 * the labels, adds a UIGameItemEx2 onto "it0" for the icon and tooltip, and wires the "t1" button.
 * fill copies a TOfflineMW into those widgets. Clicking "t1" sets AffrimManager's callback and
 * text and opens the confirm window, and confirming raises GESelectBorrowPet with the owner's
 * character id. mPet is shared by fill and the click handlers, which do nothing until it is set.
 */
using UnityEngine;
using FenteDex;
using T3MsgHandle;
using Common;
using T3StringManager;
using T3Sheets;

internal class UIFakePet : EXUIListItemTest
{
    private UIGameItemEx2 mCurrentItem;
    private UILabel mLabelCharLevel;
    private UILabel mLabelCharname;
    private UILabel mLabelFriend;
    private UILabel mLabelFriendPoint;
    private UILabel mLabelBattleScore;
    private UILabel mLabelPetLevel;
    private ExUIRichLabel mMainSkillLabel;
    private TOfflineMW mPet;
    public GameObject mButtonObj;

    public UIFakePet()
    {
        return;
    }

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        this.mLabelCharLevel = ObjectCommon.GetChildUILabel(obj, "l2");
        this.mLabelBattleScore = ObjectCommon.GetChildUILabel(obj, "l3");
        this.mLabelCharname = ObjectCommon.GetChildUILabel(obj, "l4");  
        this.mLabelFriend = ObjectCommon.GetChildUILabel(obj, "l5");
        this.mLabelFriendPoint = ObjectCommon.GetChildUILabel(obj, "l1");
        this.mLabelPetLevel = ObjectCommon.GetChildUILabel(obj, "it0/l_lv");
        // "l6" is hidden on every Init.
        GameObject found = ObjectCommon.GetChild(obj, "l6", false);
        if (found != null)
        {
            found.SetActive(false);
        }
        this.mMainSkillLabel = ObjectCommon.GetChildRichLabel(obj, "rl1");
        GameObject found0 = ObjectCommon.GetChild(obj, "it0", false);

        if (found0 != null)
        {
            // The icon component is added at runtime, and its click opens the pet's tooltip
            // through OnInfoClicked.
            this.mCurrentItem = found0.AddComponent<UIGameItemEx2>();
            if (this.mCurrentItem != null)
            {
                this.mCurrentItem.SetOnClicked(new UIGameItemEx2.HandleItemClicked(this.OnInfoClicked));
            }
        }
        // Kept public so the panel's GetDefaultObj can return the first row's button.
        this.mButtonObj = ObjectCommon.GetChild(obj, "t1", false);
        ExUIButton chlidButton = ObjectCommon.GetChildExUIButton(obj, "t1");
        if (chlidButton != null)
        {
            chlidButton.OnButtonClick = new TmUiEvent(this.OnButtonClicked);
        }
        return;
    }

    public override void Release()
    {  
        // The button handler is unhooked so a released row no longer reacts to clicks.
        ExUIButton chlidButton = ObjectCommon.GetChildExUIButton(this.mObj, "t1");
        if (chlidButton != null)
        {
            chlidButton.OnButtonClick = null;
        }
        if (this.mCurrentItem != null)
        {
            this.mCurrentItem.Clear();
        }
        this.mLabelCharLevel = null;
        this.mLabelCharname = null;
        this.mLabelFriend = null;
        this.mLabelFriendPoint = null;
        this.mMainSkillLabel = null;
        this.mPet = null;
        this.mButtonObj = null;
        this.mLabelBattleScore = null;
        base.Release();
        return;
    }

    public void fill(TOfflineMW pet)
    {
        if (pet == null)
        {
            return;
        }
        // mPet is set before the sheet lookup, so a missing sheet keeps the previous text on
        // screen while the clicks already act on this weapon.
        this.mPet = pet;
        MagicWeaponSheet petSheet = Singleton<SheetManager>.GetInstance().GetMagicWeaponSheet(this.mPet._SheetId);
        if (petSheet == null)
        {
            return;
        }
        if (this.mCurrentItem != null)
        {
            // The icon is drawn from the sheet together with the weapon's own level.
            this.mCurrentItem.SetMagicWeapon(petSheet, pet._Level);
        }
        if (this.mLabelBattleScore != null)
        {
            this.mLabelBattleScore.text = this.mPet._BattleScore.ToString();
        }
        if (this.mLabelCharLevel != null)
        {
            this.mLabelCharLevel.text = this.mPet._CharLevel.ToString();
        }
        if (this.mLabelCharname != null)
        {
            this.mLabelCharname.text = this.mPet._CharName;
        }
        if (this.mMainSkillLabel != null)
        {
            uint skillSheetID = this.mPet._MainSkill;
            // A main skill id of 0 means no skill, which shows as empty text.
            if (skillSheetID == 0)
            {
                this.mMainSkillLabel.text = string.Empty;
            }
            else
            {
                // The skill name is read from a Phrase built from the skill sheet id; when no
                // skill info comes back, the label is empty.
                Phrase phrase = new Phrase();
                phrase.BuildPhrase(skillSheetID);

                BrickSheet skillInfo = phrase.GetSkillInfo();
                if (skillInfo == null)
                {
                    this.mMainSkillLabel.text = string.Empty;
                }
                else
                {
                    this.mMainSkillLabel.text = skillInfo.SkillName;
                }
            }
        }
        if (this.mLabelFriend != null)
        {
            // The same IsFriend check sets both this label and the gain label below, choosing the
            // friend or stranger string for each.
            if (FriendManager.GetInstance().IsFriend(this.mPet._CharId))
            {
                this.mLabelFriend.text = StringManagerParser.instance().GetStaticStringVal("pet_friend");
            }
            else
            {
                this.mLabelFriend.text = StringManagerParser.instance().GetStaticStringVal("pet_stranger");
            }        
        }
        if (this.mLabelFriendPoint != null)
        {
            if (FriendManager.GetInstance().IsFriend(this.mPet._CharId))
            {
                this.mLabelFriendPoint.text = StringManagerParser.instance().GetStaticStringVal("pet_friend_gain");
            }
            else
            {
                this.mLabelFriendPoint.text = StringManagerParser.instance().GetStaticStringVal("pet_stranger_gain");
            }
        }
        return;
    }

    public void OnButtonClicked()
    {
        if (this.mPet == null)
        {
            return;
        }
        // Assignment replaces the callback, so only the row clicked last is selected when the
        // confirm window is affirmed.
        AffrimManager.GetInstance().OnAffirmed = new VoidDelegate(RealBorrowClicked);
        // The inherited builder is emptied so it can be reused for this message.
        mStrBuilder.Length = 0;
        // The format string gets the owner's name as {0} and the weapon level as {1}.
        mStrBuilder.AppendFormat(StringManagerParser.instance().GetStaticStringVal("warning_pet_select"), this.mPet._CharName, this.mPet._Level.ToString());
        AffrimManager.GetInstance().WarningWords = mStrBuilder.ToString();
        GameUIManager.instance.ShowWindow("PAF_Affirm", true, null, null);
        return;
    }

    private void RealBorrowClicked()
    {
        // mPet is checked again because Release may clear it between the click and the
        // confirmation.
        if (this.mPet == null)
        {
            return;
        }
        // The owner's _CharId is the only parameter, at index 0, which
        // MagicWeaponBorrowPanel.OnBorrowPetSelected reads as its pet id.
        ClientEvent et = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GESelectBorrowPet);
        if (et != null)
        {
            et.SetID(GameEventID.GESelectBorrowPet);
            et.AddParameter(this.mPet._CharId);
        }
        return;
    }

    private void OnInfoClicked(UIGameItemEx2 obj)
    {
        if (this.mPet != null)
        {
            GameUITooltip.ShowELabelTooltip(this.mPet.GetToolTipStr());
        }
        return;
    }
}
