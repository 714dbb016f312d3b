/*
 * One slot row of the pet resolve panel, showing a chosen pet's icon and quality frame, or a
 * placeholder label when the slot is empty. Its index ties it to PetResolvePanel.mFoodIds, which
 * it reads to count free slots and zeroes on Clear. Clicking an empty slot opens the pet selector;
 * clicking a filled one empties it and raises GEClearResolvePet so the panel recomputes its
 * preview.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using T3Sheets;
using FenteDex;
using T3MsgHandle;

public class ResolvedPet
{
	public ulong			mId;
	private SimpleIcon		mIcon;
	private SimpleIcon		mQualityIcon;
	private int				mIndex;
	private UILabel			mText;

	public void Init(GameObject obj, int i)
	{
		mIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss_icon");
		mQualityIcon = ObjectCommon.AddChildSimpleIcon(obj, "ss_class");
		ExUIButton tmpButton = ObjectCommon.GetChildExUIButton(obj, "b1");
		mText = ObjectCommon.GetChildUILabel(obj, "l1");
		if (tmpButton != null)
		{
			tmpButton.OnButtonClick = OnButtonClicked;
		}

		mIndex = i;
	}

	public ulong GetId()
	{
		return mId;
	}

	/// <summary>
	/// mId is set before the lookup, so an id whose pet or sheet is missing still marks the slot
	/// filled while the icons stay unchanged.
	/// </summary>
	public void FillData(ulong id)
	{
		mId = id;

		MagicWeapon pet = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mId);
		if (pet == null)
		{
			return;
		}

		MagicWeaponSheet sheet = pet.GetSheet();
		if (sheet == null)
		{
			return;
		}

		if (mIcon != null)
		{
			mIcon.SetIcon(sheet .GetAtlas(), sheet.GetSprite());
		}

		if (mQualityIcon != null)
		{
			Singleton<MagicWeaponManager>.GetInstance().FlushQualityIcon(sheet, mQualityIcon);
		}

		if (mText != null)
		{
			mText.gameObject.SetActive(false);
		}
	}

	private void OnButtonClicked()
	{
		if (mId == 0)
		{
			// The selector receives the select type name and the number of free slots; for
			// example, three filled slots out of eight pass "5".
			List<string> param = new List<string>();
			param.Add(TSelectPetType.enResolve.ToString());
			int canFillCount = 0;
			for (int i = 0; i < PetResolvePanel.mFoodIds.Length; ++i)
			{
				if (PetResolvePanel.mFoodIds[i] == 0)
				{
					++canFillCount;
				}
			}

			param.Add(canFillCount.ToString());
			GameUIManager.instance.ShowWindow("PPS_PetSelect", true, param);
		}
		else
		{
			this.Clear();
			RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClearResolvePet);
		}
	}

	public void Clear()
	{
		mId = 0;
		if (mIcon != null)
		{
			mIcon.ClearIcon();
		}
		if (mQualityIcon != null)
		{
			mQualityIcon.ClearIcon();
		}

		if (mText != null)
		{
			mText.gameObject.SetActive(true);
		}

		PetResolvePanel.mFoodIds[mIndex] = 0;
	}
}
