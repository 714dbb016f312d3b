/*
 * A row of the GM question list that shows a question's name and, when clicked, passes the
 * question's name and text to the static onChangeDelegate.
 */
using UnityEngine;

//GM问题列表（PAG_AskGM）的一项：显示问题，点击时把问题和回复交给onChangeDelegate显示
class UIQuestion : EXUIListItemTest
{
	public delegate void OnChange(string name, string text);
	/// <summary>
	/// The field is static, so one handler serves every row. The code that shows the list must set
	/// it, and while it is null, clicks do nothing.
	/// </summary>
	public static OnChange onChangeDelegate;

	private ExUIRichLabel mNameLabel;
	private ixlelia.question mQuestion;

	public override void Init(GameObject obj)
	{
		base.Init(obj);
		mNameLabel = ObjectCommon.GetChildRichLabel(obj, "rl1");
		if (obj != null)
		{
			UIEventListener.Get(obj).onClick = OnClick;
		}
	}

	public override void Release()
	{
		mNameLabel = null;
		mQuestion = null;
		base.Release();
	}

	public override void DataClear()
	{
		mQuestion = null;
		if (mNameLabel != null) mNameLabel.text = string.Empty;
		base.DataClear();
	}

	public void setData(ixlelia.question question)
	{
		mQuestion = question;
		// A null question still replaces the stored one but leaves the old label text in place.
		if (mNameLabel != null && question != null) mNameLabel.text = question.name;
	}

	private void OnClick(GameObject go)
	{
		if (mQuestion != null && onChangeDelegate != null)
		{
			onChangeDelegate(mQuestion.name, mQuestion.text);
		}
	}
}
