/*
 * List entry that shows one rich-text line and reports its Key to OnClickItemHandler when the
 * entry's own button is clicked; Release unhooks the button and the handler before the base
 * release.
 */
using UnityEngine;

class UINPCFuncItem : EXUIListItemTest
{
    public OnClickItem OnClickItemHandler;

    private ExUIRichLabel mRichLabel;

    public int Key;

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mRichLabel = ObjectCommon.GetChildRichLabel(obj, "q_rl");

        ExUIButton btn = obj.GetComponent<ExUIButton>();
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonClicked;
        }
    }

    public override void Release()
    {
        ExUIButton btn = mObj.GetComponent<ExUIButton>();
        if (btn != null)
        {
            btn.OnButtonClick = null;
        }

        OnClickItemHandler = null;

        mRichLabel = null;
        base.Release();
    }

    public void SetData(string content)
    {
        // Empty content is ignored and the previous text stays; ClearData is what blanks the
        // label.
        if (content != string.Empty)
        {
            if (mRichLabel != null)
            {
                mRichLabel.text = content;
            }
        }
    }

    public void ClearData()
    {
        mRichLabel.text = string.Empty;
    }

    private void OnButtonClicked()
    {
        if (OnClickItemHandler != null)
        {
            OnClickItemHandler(Key);
        }
    }
}
