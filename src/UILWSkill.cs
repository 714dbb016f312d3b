/*
 * Drives one skill slot cell through its visual states: a filled skill from a phrase id, a locked
 * slot, an empty hole, and an unlingwuable or lingwuable slot. SetLock, SetHole, SetLingwuable and
 * SetUnLingwuable first call Clear, then switch the hole and lock sprite pairs so only one pair
 * shows, then hide the new marker. SetPhrase with a valid skill also shows the hole pair but hides
 * the state label. Children are found in Awake and each use is null-checked, so a missing child
 * only drops that part of the display.
 */
using Common;
using UnityEngine;
using FenteDex;
using T3Sheets;

class UILWSkill : MonoBehaviour
{
	ExUIRichLabel					mRLabelName;
	ExUIRichLabel					mRLabelDesc;
	SimpleIcon						mSimpleIcon;
	Phrase							mPhrase;
	ExUIRichLabel					mRLabelState;
	GameObject						mObjLockCircle;
	GameObject						mObjLock;
	GameObject						mObjHoleCircle;
	GameObject						mObjHole;
	GameObject						mObjNew;

	void Awake()
	{
		ExUIButton tmpButton = ObjectCommon.GetChildExUIButton(this.gameObject, "b1");
		if (tmpButton != null)
		{
			tmpButton.OnButtonClick = OnButtonClicked;
		}
		mRLabelName = ObjectCommon.GetChildRichLabel(this.gameObject, "rl1");
		mRLabelDesc = ObjectCommon.GetChildRichLabel(this.gameObject, "rl2");
		mSimpleIcon = ObjectCommon.AddChildSimpleIcon(this.gameObject, "ss3");
		mRLabelState = ObjectCommon.GetChildRichLabel(this.gameObject, "rl3");
		mObjLockCircle = ObjectCommon.GetChild(this.gameObject, "ss5");
		mObjLock = ObjectCommon.GetChild(this.gameObject, "ss6");
		mObjHoleCircle = ObjectCommon.GetChild(this.gameObject, "ss1");
		mObjHole = ObjectCommon.GetChild(this.gameObject, "ss4");
		mObjNew = ObjectCommon.GetChild(this.gameObject, "ss7");
	}

	/// <summary>
	/// A zero id, or a phrase without skill info, ends in Clear. The icon is set before that check,
	/// so Clear then blanks it again.
	/// </summary>
	public void SetPhrase(uint phraseId)
	{
		if (phraseId == 0)
		{
			Clear();
			return;
		}

		if (mPhrase == null)
		{
			mPhrase = new Phrase();
		}
		mPhrase.BuildPhrase(phraseId);
		if (mSimpleIcon != null)
		{
			mSimpleIcon.SetIcon(mPhrase.GetSkillAtlas(), mPhrase.GetSkillIcon());
		}
		BrickSheet brickSheet = mPhrase.GetSkillInfo();
		if(brickSheet == null)
		{
			Clear();
			return;
		}
		if (mRLabelName != null)
		{
			string strName = brickSheet.SkillName;
			// DrawStrWithColor rewrites strName by reference, colouring it from SkillClass before
			// it is shown.
			ClientCommon.DrawStrWithColor(ref strName, brickSheet.SkillClass);
			mRLabelName.text = strName;
		}
		
		if (mRLabelDesc != null)
		{
			mRLabelDesc.text = brickSheet.SkillExplain;
		}
		if (mRLabelState != null)
		{
			// A filled skill hides the state label that Clear re-shows.
			mRLabelState.gameObject.SetActive(false);
		}

		if (mObjHole != null)
		{
			mObjHole.SetActive(true);
		}
		if (mObjHoleCircle != null)
		{
			mObjHoleCircle.SetActive(true);
		}
		if (mObjLockCircle != null)
		{
			mObjLockCircle.SetActive(false);
		}
		if (mObjLock != null)
		{
			mObjLock.SetActive(false);
		}
	}

	public void SetNew(bool isNew)
	{
		if (mObjNew != null)
		{
			mObjNew.SetActive(isNew);
		}
	}

	/// <summary>
	/// The lock and unlingwuable states show the same sprites, but only SetLock writes the state
	/// text. Clear leaves the label's text untouched, so SetUnLingwuable shows whatever text the
	/// label last held.
	/// </summary>
	public void SetLock()
	{
		Clear();
		if (mRLabelState != null)
		{
			mRLabelState.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Lock");
		}

		if (mObjHole != null)
		{
			mObjHole.SetActive(false);
		}
		if (mObjHoleCircle != null)
		{
			mObjHoleCircle.SetActive(false);
		}

		if (mObjLockCircle != null)
		{
			mObjLockCircle.SetActive(true);
		}
		if (mObjLock != null)
		{
			mObjLock.SetActive(true);
		}

		SetNew(false);
	}

	public void SetHole()
	{
		Clear();
		if (mRLabelState != null)
		{
			mRLabelState.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Hole");
		}

		if (mObjHole != null)
		{
			mObjHole.SetActive(true);
		}
		if (mObjHoleCircle != null)
		{
			mObjHoleCircle.SetActive(true);
		}

		if (mObjLockCircle != null)
		{
			mObjLockCircle.SetActive(false);
		}
		if (mObjLock != null)
		{
			mObjLock.SetActive(false);
		}

		SetNew(false);
	}

	public void SetUnLingwuable()
	{
		Clear();

		if (mObjHole != null)
		{
			mObjHole.SetActive(false);
		}
		if (mObjHoleCircle != null)
		{
			mObjHoleCircle.SetActive(false);
		}

		if (mObjLockCircle != null)
		{
			mObjLockCircle.SetActive(true);
		}
		if (mObjLock != null)
		{
			mObjLock.SetActive(true);
		}

		SetNew(false);
	}

	/// <summary>
	/// Shows the same sprites as SetHole without writing the state label's text.
	/// </summary>
	public void SetLingwuable()
	{
		Clear();

		if (mObjHole != null)
		{
			mObjHole.SetActive(true);
		}
		if (mObjHoleCircle != null)
		{
			mObjHoleCircle.SetActive(true);
		}

		if (mObjLockCircle != null)
		{
			mObjLockCircle.SetActive(false);
		}
		if (mObjLock != null)
		{
			mObjLock.SetActive(false);
		}

		SetNew(false);
	}

	/// <summary>
	/// Leaves the hole, lock and new markers alone, so each state setter switches them after
	/// calling this.
	/// </summary>
	public void Clear()
	{
		if (mPhrase != null)
		{
			mPhrase = null;
		}
		if (mSimpleIcon != null)
		{
			mSimpleIcon.ClearIcon();
		}
		if (mRLabelName != null)
		{
			mRLabelName.text = string.Empty;
		}
		if (mRLabelDesc != null)
		{
			mRLabelDesc.text = string.Empty;
		}
		if (mRLabelState != null)
		{
			mRLabelState.gameObject.SetActive(true);
		}
	}

	void OnDestroy()
	{
		mRLabelName = null;
		mRLabelDesc = null;
		mSimpleIcon = null;
		mPhrase = null;
		mRLabelState = null;
		mObjLockCircle = null;
		mObjLock = null;
		mObjHoleCircle = null;
		mObjHole = null;
	}

	private void OnButtonClicked()
	{

	}
}
