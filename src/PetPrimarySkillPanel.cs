/*
 * Lists the active pet's skills each time the panel is enabled and clears the list on disable, so
 * the rows reflect whichever pet is active when the panel opens. The list view is found once in
 * Awake. The button hides the "PPe_Pet" window before showing "PSK_PetSkillKnow".
 */
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;
using T3MsgHandle;

class PetPrimarySkillPanel : MonoBehaviour
{
	private ExUIListViewTest		mListView;

	void Awake()
	{
		ExUIButton tmpButton = ObjectCommon.GetChildExUIButton(this.gameObject, "b1");
		if (tmpButton != null)
		{
			tmpButton.OnButtonClick = OnButtonLingwuClicked;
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
			Debug.LogError("can't find list view in pet primary skill panel");
			return;
		}

		// With no active pet the list is still cleared, so rows left from an earlier pet do not
		// linger.
		MagicWeapon pet = Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeapon();
		if (pet == null)
		{
			mListView.Clear();
			return;
		}

		// The four slots are read in a fixed order: main, vice, third, fourth. A zero id adds no
		// row, so a pet with skills only in slots 1 and 3 shows two rows.
		mListView.Clear();

		{
			uint skill = pet.GetMainSkillId();
			if (skill > 0)
			{
				UIPetSkill i = mListView.AddElmToList<UIPetSkill>();
				i.FillData(skill);
			}
		}

		{
			uint skill = pet.GetViceSkill();
			if (skill > 0)
			{
				UIPetSkill i = mListView.AddElmToList<UIPetSkill>();
				i.FillData(skill);
			}
		}

		{
			uint skill = pet.GetThirdSkill();
			if (skill > 0)
			{
				UIPetSkill i = mListView.AddElmToList<UIPetSkill>();
				i.FillData(skill);
			}
		}

		{
			uint skill = pet.GetForthSkill();
			if (skill > 0)
			{
				UIPetSkill i = mListView.AddElmToList<UIPetSkill>();
				i.FillData(skill);
			}
		}
	}

	void OnDisable()
	{
		if (mListView != null)
		{
			mListView.Clear();
		}
	}

	private void OnButtonLingwuClicked()
	{
		GameUIManager.instance.ShowWindow("PPe_Pet", false);
		GameUIManager.instance.ShowWindow("PSK_PetSkillKnow", true);
	}
}
