/*
 * Renders the detail side of the infusion screen from data pushed by VitalizeInvPc:
 * OnVitaInfoChanged fills the item, score, properties, level, stars and bonus total, and
 * OnSelectedSoulChanged fills the success ratio and costs of the chosen ball. Each Flush helper
 * clears its label for a missing or non-positive value. Init must run before any of these, because
 * it finds the labels, effect and audio under the given object and wires the infuse and help
 * buttons. The infuse button calls back into VitalizeInvPc.Instance, and PlayEffect restarts the
 * success particle and sound.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using ZentaRix;
using T3MsgHandle;
using FenteDex;
/// <summary>
/// 铸灵主面板
/// </summary> 
public class VitalizePanelPc
{
	private const string styPrice = "<S={0}>{1}/{2}</S>";
	private const string styBatScoEqu = "<S=>{0}</S>";
	/// <summary>
	/// FlushBattleScore fills this template with a style name and the score.
	/// </summary>
	private const string styBatScoInc = "<S={0}>{1}</S>";
	private const string styBatScoDec = "<S={0}>{1}</S>";
	
	private const string styAtkProp = "<A=0>{0} {1}-{2}</A>";
	private const string styComProp = "<A=0>{0} {1}</A>";
	private const string styAtkPropComp = "<A=0>{0} {1}-{2}<S={3}>→{4}-{5}</S></A>";
	private const string styComPropComp = "<A=0>{0} {1}<S={2}>→{3}</S></A>";
	
	private GameObject parent;
	/// <summary>
	/// Shared builder reused for formatting, and it is cleared by setting Length to 0 before each
	/// use.
	/// </summary>
	StringBuilderEx builder = new StringBuilderEx(256);
	private GameObject mPriceAndRatioParent;
	private GameObject mRatioObj;
	private GameObject mVitalizeLevelObj; 
	private GameObject mTotalIncObj;
	private GameObject mCurrentSoulIncObj;
	
	private UILabel mLabelItemLevel;
	private ExUIRichLabel mLabvitalizeLevel;
	private ExUIRichLabel mLabPrice;
	private ExUIRichLabel mLabZQ;
	private ExUIRichLabel mLabTotalInc;
	private ExUIRichLabel mLabStar;
	private ExUIRichLabel mLabBattleScore;
	private ExUIRichLabel mLabCurrentSoulInc;
	private UILabel mLabOwnMoney;
	private UILabel mLabRatio;      //成功率         
	private ExUIRichLabel mLabTip;
	/// <summary>
	/// Sized to the property maximum, and slots whose label is not found in Init stay null.
	/// </summary>
	private ExUIRichLabel[] mLabStaticPreoperty = new ExUIRichLabel[Common.ItemStaticProperty.StaticPropertyNumMax];
	private ItemStaticProperty mStaProp;
	
	private ExUIButton mBtnVitalzie;             // 铸灵
	
	private UIGameItemEx2 itemCurrentVitalize;   //正在铸灵的武器
	
	private ParticleSystem mEffect;
	private AudioSource mAudio;
	
	public VitalizePanelPc ()
	{
	}
	/// <summary>
	/// Does nothing for a null object, leaving every field null so every Flush helper returns
	/// early.
	/// </summary>
	public void Init (GameObject go, UIGameItemEx2.HandleItemClicked handleItemClicked)
	{
		if (go == null)
		{
			return;
		}
		parent = go;
        GameObject top = ObjectCommon.GetParentGameObject(go, "Window");
        mAudio = ObjectCommon.GetChildComponent<AudioSource>(top, "music/m_monster");
        if (mAudio != null)
        {
            mAudio.enabled = true;
        }
        // The success effect is stopped at start so it only shows when PlayEffect restarts it.
        mEffect = ObjectCommon.GetChildComponent<ParticleSystem>(top, "zl/zl/in/it1/effect/u_succes");
        if (mEffect != null)
        {
            mEffect.Stop();
        }

        GameObject child = ObjectCommon.GetChild(go, "it1");
		if (child != null)
		{
			itemCurrentVitalize = child.AddComponent <UIGameItemEx2>();
			if (itemCurrentVitalize != null)
			{
				itemCurrentVitalize.SetOnClicked(handleItemClicked);
			}
		}
		child = ObjectCommon.GetChild (go, "equip/l3");
		if (child != null)
		{
			mVitalizeLevelObj = child;
			mLabelItemLevel = child.GetComponent <UILabel>();
		}
		for (int index = 0; index < Common.ItemStaticProperty.StaticPropertyNumMax; index++)
		{
			// The property labels are searched under the parent's parent with 1-based names, so
			// index 0 looks up "sx1/rl1".
			Transform tform = parent.transform.parent.FindChild(string.Format("sx{0}/rl1", index + 1));
			if (tform != null)
			{
				mLabStaticPreoperty[index] = tform.gameObject.GetComponent<ExUIRichLabel>();
			}
		}
		mLabZQ = ObjectCommon.GetChildRichLabel(parent, "l3");
		mLabPrice = ObjectCommon.GetChildRichLabel(parent, "rl6");

        child = ObjectCommon.GetChild(go, "rl1");
        if (child != null)
        {
            mTotalIncObj = child;
            mLabTotalInc = child.GetComponent<ExUIRichLabel>();
        }

        child = ObjectCommon.GetChild(go, "l_star1");
        if (child != null)
        {
            mLabStar = child.GetComponent<ExUIRichLabel>();
        }
		child = ObjectCommon.GetChild (go, "rl4");
		if (child != null)
		{
			mLabBattleScore = child.GetComponent <ExUIRichLabel>();
		}
		mLabRatio = ObjectCommon.GetChildUILabel (go, "l7");
		mLabTip = ObjectCommon.GetChildRichLabel (go, "tip/rl1");
		if (mLabTip != null)
		{
			mLabTip.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal ("vitalize_tip"); 
		}
		child = ObjectCommon.GetChild (go, "b_zhuling");
		if (child != null)
		{
			mBtnVitalzie = child.GetComponent <ExUIButton>();
			if (mBtnVitalzie != null)
			{
				mBtnVitalzie.OnButtonClick += OnVitalizeBtnClicked;
			}
		}
		ExUIButton btnHelp = ObjectCommon.GetChildExUIButton(go, "b_help");
		if (btnHelp != null)
		{
			// The help button uses assignment, which replaces any handler already on it, while the
			// infuse button adds its handler with +=.
			btnHelp.OnButtonClick = OnHelpBtnClick;
		}
	}
	
	public void Release()
	{
		
	}
	
	private void FlushLabSuccessRatio(int ratio)
	{
		if (mLabRatio == null)
		{
			return;
		}
		// A ratio of zero or less clears the label, and for example 35 is shown as "35%".
		if (ratio <= 0)
		{
			mLabRatio.text = string.Empty;
			return;
		}
		builder.Length = 0;
		mLabRatio.text = builder.AppendFormat("{0}%", ratio).ToString();
	}
	private void FlushLQ(int lq)
	{
		if (mLabZQ == null)
		{
			return;
		}
		if (lq <= 0)
		{
			mLabZQ.text = string.Empty;
			return;
		}
		mLabZQ.text = ClientRTextSupport.GetPriceRichTextEx(Common.TConsumeType.LingQi, lq);
	}
	private void FlushPrice (int price)
	{
		if (mLabPrice == null)
		{
			return;
		}
		if (price <= 0)
		{
			mLabPrice.text = string.Empty;
			return;
		}
		mLabPrice.text = ClientRTextSupport.GetPriceRichTextEx (Common.TConsumeType.UnBoundMoney, price);
	}
	
	public void FlushItem(INVENTORY.TInvLocation tInvLoc)
	{
		if (itemCurrentVitalize == null)
		{
			return;
		}
		itemCurrentVitalize.SetInfo(tInvLoc);
		
		if (mBtnVitalzie != null)
		{
			mBtnVitalzie.EnableEmphasize ();
		}
	}
	private void FlushBattleScore(int batScore)
	{
		if (mLabBattleScore == null)
		{
			return;
		}
		if (batScore <= 0)
		{
			mLabBattleScore.text = string.Empty;
			return;
		}
		mLabBattleScore.text = string.Format (styBatScoInc, "TextAscend", batScore);
	}
	/// <summary>
	/// Fills the labels from the formatted property texts in order, so extra texts beyond the label
	/// count are dropped and labels past the text count are emptied.
	/// </summary>
	private void FlushProp(List<PBMsgProp> propList)
	{
		if (mLabStaticPreoperty == null)
		{
			return;
		}
		int count = mLabStaticPreoperty.Length;
		if (mStaProp == null)
		{
			mStaProp = new ItemStaticProperty();
		}
		
		// mStaProp is shared with FlushStar, and each call reloads it from the list it is given.
		mStaProp.LoadFromPB(propList);
		List<string> texts = mStaProp.GetRTextListEx("Unknown");
		int propCount = texts == null ? 0 : texts.Count;
		for (int index = 0; index < count; index++)
		{
			if (index >= propCount)
			{
				mLabStaticPreoperty[index].text = string.Empty;
			}
			else
			{
				mLabStaticPreoperty[index].text = texts[index];
			}
		}
	}
	private void FlushLv(int lv)
	{
		if (mLabelItemLevel == null)
		{
			return;
		}
		if (lv <= 0)
		{
			mLabelItemLevel.text = string.Empty;
			return;
		}
		mLabelItemLevel.text = lv.ToString ();
	}
	private void FlushStar(List<PBMsgProp> propList, INVENTORY.TInvLocation tInv)
	{
		if (mLabStar == null)
		{
			return;
		}
		if (mStaProp == null)
		{
			mStaProp = new ItemStaticProperty();
		}
		mStaProp.LoadFromPB(propList);
		// Stars need the item's sheet from the local inventory, so an item that is not found there
		// clears the star label.
		GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInv);
        if (slot == null)
        {
            mLabStar.text = string.Empty;
            return;
        }
        T3Sheets.ItemSheet sheet = slot.GetSheet();
		if (sheet == null)
		{
			mLabStar.text = string.Empty;
			return;
		}
		
		mLabStar.text = mStaProp.GetStarsString(sheet);
		
	}
	/// <summary>
	/// Sums the value of balls in the root or reset-after-full states. For example, values 5 and 3
	/// in those states plus 7 on a calming ball give "+8%".
	/// </summary>
	private void FlushIncSum(List<PBMsgVitBall> pbBallList)
	{
		if (mLabTotalInc == null)
		{
			return;
		}
        if (pbBallList == null)
        {
            if (mCurrentSoulIncObj != null)
            {
                mCurrentSoulIncObj.SetActive(false);
            }
            mLabTotalInc.text = string.Empty;
            return;
        }
		
		int sum = 0;
		
		for (int index = 0; index < pbBallList.Count; index++)
		{
			PBMsgVitBall pbBall = pbBallList[index];
			if (pbBall == null)
			{
				continue;
			}
			if (pbBall.state != (int)TVitState.enVitRoot && pbBall.state != (int)TVitState.enVitResetAfterFull)
			{
				continue;
			}
			
			sum += pbBall.value;
		}
        if (mCurrentSoulIncObj != null)
        {
            mCurrentSoulIncObj.SetActive(true);
        }
		mLabTotalInc.text = string.Format("+{0}%", sum);
	}
	
	/// <summary>
	/// The item slot is looked up locally, and if the info, slot or sheet is missing every field is
	/// cleared together rather than left half updated.
	/// </summary>
	public void OnVitaInfoChanged(PBMsgVitaInfo pbVitaInfo)
	{
		GameItemSlot itemSlot = null;
		T3Sheets.ItemSheet sheet = null;
		if (pbVitaInfo != null && pbVitaInfo.item_slot != null)
		{
			itemSlot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem((INVENTORY.TInventory)pbVitaInfo.item_slot.inv_type, pbVitaInfo.item_slot.slot);
			if (itemSlot != null)
			{
				sheet = itemSlot.GetSheet();
			}
		}
		if (pbVitaInfo == null || itemSlot == null || sheet == null)
		{
			FlushItem(null);
			FlushBattleScore(0);
			FlushProp(null);
			FlushLv(0);
			FlushStar(null, null);
			FlushIncSum(null);
			return;
		}
		INVENTORY.TInvLocation tInv = new INVENTORY.TInvLocation(pbVitaInfo.item_slot);
		FlushItem(tInv);
		FlushBattleScore(pbVitaInfo.score);
		FlushProp(pbVitaInfo.stat_prop);
		// The level shown is the sheet's userMinLevel, not a value from the server message.
		FlushLv(sheet.userMinLevel);
		FlushStar(pbVitaInfo.stat_prop, tInv);
		FlushIncSum(pbVitaInfo.ball_info);
	}
	
	/// <summary>
	/// A null ball clears the success ratio, the LQ cost and the price.
	/// </summary>
	public void OnSelectedSoulChanged(PBMsgVitBall pbBall)
	{
		if (pbBall == null)
		{
			FlushLabSuccessRatio(0);
			FlushLQ(0);
			FlushPrice(0);
			return;
		}
		FlushLabSuccessRatio(pbBall.sus_ration);
		FlushLQ(pbBall.cost_lq);
		FlushPrice(pbBall.cost_my);
	}
	
	public void OnDisPlaying()
	{
	}
	
	public void OnHiding()
	{
		if (parent != null)
		{
			parent.SetActive(false);
		}
	}
	/// <summary>
	/// Infusing is delegated to the screen instance, which checks the cost before anything is sent.
	/// </summary>
	private void OnVitalizeBtnClicked()
	{
		if (VitalizeInvPc.Instance == null)
		{
			return;
		}
		VitalizeInvPc.Instance.WantVitalize();
		if (mBtnVitalzie != null)
		{
			mBtnVitalzie.EnableEmphasize ();
		}
	}
	private void OnHelpBtnClick()
	{
		FenteDex.Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.zhu_ling);
	}
	/// <summary>
	/// The particle and the sound are stopped before they play, so a second success restarts them
	/// from the beginning instead of overlapping.
	/// </summary>
	public void PlayEffect()
	{
		if (mEffect != null)
		{
			mEffect.Stop(true);
			mEffect.Play(true);
		}
		if (mAudio != null)
		{
			mAudio.Stop();
			mAudio.Play();
		}
	}
	public void StopEffect()
	{
		if (mEffect != null)
		{
			mEffect.Stop(true);
		}
		if (mAudio != null)
		{
			mAudio.Stop();
		}
	}
}
