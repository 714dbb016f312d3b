/*
 * Toggles a check state on click and shows or hides the mark widget to match. When a radio root is
 * set, checking a box clears every other checked box found under that root. Set is the single path
 * for state changes and is used by both the isChecked setter and clicks. Only clicks fire
 * onClickEvent; setting isChecked from code does not.
 */
using UnityEngine;

/*
 * 选择框：点击切换选中并调用onClickEvent；有radioButtonRoot时，选中一个就取消同一根下其他的选中。
 * 单选框（Type_Radiobox）点击已选中的不会取消。
 */
[AddComponentMenu("NGUIEx/UI/Checkbox")]
public class ExUICheckbox : ExUIWidget
{
	public enum CheckboxType
	{
		Type_Checkbox,
		Type_Radiobox,
	}

	public delegate void VoidFun();

	//选中时显示的标记
	public UIWidget checkSprite;
	public bool startsChecked = false;
	public Transform radioButtonRoot;
	public CheckboxType type = CheckboxType.Type_Checkbox;
	public VoidFun onClickEvent;

	private bool mChecked;

	void Awake()
	{
		mChecked = startsChecked;
		ShowMark();
	}

	protected override void OnExWidgetDestroy()
	{
		onClickEvent = null;
		radioButtonRoot = null;
	}

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	void OnClick()
	{
		// A disabled component ignores clicks. A radio box that is already checked stays checked,
		// and its callback does not fire either.
		if (!enabled || (type == CheckboxType.Type_Radiobox && mChecked))
		{
			return;
		}
		Set(!mChecked);
		if (onClickEvent != null)
		{
			onClickEvent();
		}
	}

	private void Set(bool state)
	{
		mChecked = state;
		ShowMark();
		if (!state || radioButtonRoot == null)
		{
			return;
		}
		// Inactive children are included, so hidden boxes in the group are cleared too. Each
		// cleared box calls Set(false), which returns before reaching the group, so the recursion
		// goes only one level deep.
		ExUICheckbox[] group = radioButtonRoot.GetComponentsInChildren<ExUICheckbox>(true);
		for (int i = 0; i < group.Length; i++)
		{
			if (group[i] != this && group[i].mChecked)
			{
				group[i].Set(false);
			}
		}
	}

	private void ShowMark()
	{
		if (checkSprite != null)
		{
			checkSprite.gameObject.SetActive(mChecked);
		}
	}
}
