// Stand-in for NGUI's UIInput: keeps the typed value, shows it on its label and raises onChange and onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose delegates are running.</summary>
    public static UIInput current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public bool selected;

    [SerializeField] UILabel mLabel;
    string mValue = "";

    /// <summary>The label that shows the value; the first label below the input unless one is set.</summary>
    public UILabel label
    {
        get
        {
            if (mLabel == null)
            {
                mLabel = GetComponentInChildren<UILabel>();
            }
            return mLabel;
        }
        set { mLabel = value; }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null)
            {
                value = "";
            }
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            if (label != null)
            {
                label.text = value;
            }
            // As in NGUI, a change made by an onChange delegate does not raise onChange again.
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    public string text { get { return value; } set { this.value = value; } }

    /// <summary>
    /// Stand-in only (the Player's `type`): the user types text and presses Enter: the value
    /// changes (onChange), then onSubmit runs with UIInput.current set, as NGUI does on Enter.
    /// </summary>
    public void Submit(string text)
    {
        value = text;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}
