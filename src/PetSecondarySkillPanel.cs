/*
 * Lists the active pet's learned skills when the panel is enabled. It walks the
 * DBNodeCount.PET_LEARNED_SKILL slots in index order and adds a row for each nonzero skill id, so
 * empty slots leave no gap. With no active pet the list is only cleared. The button hides the pet
 * window and opens "PSL_PetSkillLearn".
 */
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;
using T3MsgHandle;
using ZenraLix;

class PetSecondarySkillPanel : MonoBehaviour
{
	private ExUIListViewTest		mListView;
	 
	void Awake()
	{
		ExUIButton tmpButton = ObjectCommon.GetChildExUIButton(this.gameObject, "b1");
		if (tmpButton != null)
		{
			tmpButton.OnButtonClick = OnButtonLearnClicked;
		}

		mListView = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "sv1/ExUIGrid/ExUIDragPanelContents/list_acc");
	}

	void OnDestroy()
	{
		mListView = null;
	}

	void OnEnable()
	{
		if (mListView == null)
		{
			Debug.LogError("can't find list view in pet secondary skill panel");
			return;
		}

		MagicWeapon pet = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeapon();
		if (pet == null)
		{
			mListView.Clear();
			return;
		}

		mListView.Clear();

		for (int i = 0; i < DBNodeCount.PET_LEARNED_SKILL; ++i)
		{
			uint skill = pet.GetGiftSkill(i);
			if (skill > 0)
			{
				UIPetSkill UISkill = mListView.AddElmToList<UIPetSkill>();
				UISkill.FillData(skill);
			}
		}
	}

	void OnDisable()
	{
		
	}

	private void OnButtonLearnClicked()
	{
		GameUIManager.instance.ShowWindow("PPe_Pet", false);
		GameUIManager.instance.ShowWindow("PSL_PetSkillLearn", true);
	}
}
