/*
 * Panel that shows sixteen force and sixteen fend-force special property values as text labels.
 * Awake finds both sets of labels under lv1/at3 using the two name tables and writes "0" into each
 * one. OnShow copies mForce and mFend into the labels, and the close button hides the window and
 * resets the labels to "0".
 */
using UnityEngine;

public class UIOtherCharacterSpecialPropertyPanel : GameUIPanelBase
{
    StringBuilderEx mSB = new StringBuilderEx();

    /// <summary>
    /// The index is the property position; entries 0 to 7 name a child "NULL", and entries 8 to 15
    /// map to labels out of order, for example index 8 to l2 and index 11 to l1.
    /// </summary>
    public static string[] NameUIEquip_Lab_Force_SpecialProperty =
    {
          "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "l2"
        , "l3"
        , "l5"
        , "l1"
        , "l4"
        , "l7"
        , "l8"
        , "l6"
    };
    /// <summary>
    /// Same positions for the fend-force labels, for example index 8 to l10 and index 11 to l9.
    /// </summary>
    public static string[] NameUIEquip_Lab_FendForce_SpecialProperty =
    {
          "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "NULL"
        , "l10"
        , "l11"
        , "l13"
        , "l9"
        , "l12"
        , "l15"
        , "l16"
        , "l14"
    };

    UILabel[] mForceSpecialPropertyLabel;
    UILabel[] mFendForceSpecialPropertyLabel;

    uint[] mForce;
    uint[] mFend;

    GameObject mWindow;

    void Awake()
    {
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        GameObject temp = ObjectCommon.GetChild(mWindow, "lv0/bquit", false);
        if (temp != null)
        {
            UIEventListener lis = UIEventListener.Get(temp);
            // Close is wired through UIEventListener, so the handler receives the clicked
            // GameObject.
            lis.onClick = OnClickCloseButton;
        }

        int i = 0;
        mForceSpecialPropertyLabel = new UILabel[16];
        for (i = 0; i < 16 && i < mForceSpecialPropertyLabel.Length; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/at3/{0}", NameUIEquip_Lab_Force_SpecialProperty[i]);
            mForceSpecialPropertyLabel[i] = ObjectCommon.GetChildUILabel(mWindow, mSB.ToString());
            if (mForceSpecialPropertyLabel[i] != null)
            {
                mForceSpecialPropertyLabel[i].text = "0";
            }
        }

        mFendForceSpecialPropertyLabel = new UILabel[16];
        for (i = 0; i < 16 && i < mFendForceSpecialPropertyLabel.Length; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/at3/{0}", NameUIEquip_Lab_FendForce_SpecialProperty[i]);
            mFendForceSpecialPropertyLabel[i] = ObjectCommon.GetChildUILabel(mWindow, mSB.ToString());
            if (mFendForceSpecialPropertyLabel[i] != null)
            {
                mFendForceSpecialPropertyLabel[i].text = "0";
            }
        }
    }

    void InitSpecialPropertiesLabel()
    {
        // Both value arrays are required; if either one is null, the labels keep their current
        // text.
        if (mForce == null || mFend == null) return;

        // count advances only for labels that were found, so the values are packed into the found
        // labels in order. For example, if only labels 8 to 15 exist, mForce[0] goes to index 8
        // (l2) and mForce[7] to index 15 (l6). Each array needs at least as many entries as there
        // are found labels.
        int count = 0;
        for (int i = 0; i < 16 && i < mForceSpecialPropertyLabel.Length; i++)
        {
            if (mForceSpecialPropertyLabel[i] != null && mForce != null)
                mForceSpecialPropertyLabel[i].text = mForce[count++].ToString();
        }
        count = 0;
        for (int i = 0; i < 16 && i < mFendForceSpecialPropertyLabel.Length; i++)
        {
            if (mFendForceSpecialPropertyLabel[i] != null && mFend != null)
                mFendForceSpecialPropertyLabel[i].text = mFend[count++].ToString();
        }
    }

    void InitList()
    {

    }

    public override void OnShow(object showParam = null)
    {
        InitList();

        InitSpecialPropertiesLabel();
    }

    public override void OnClose()
    {

    }

    public override void OnRemove()
    {
        mForceSpecialPropertyLabel = null;
        mFendForceSpecialPropertyLabel = null;

        mForce = null;
        mFend = null;

        mWindow = null;
    }

    void OnClickCloseButton(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PEI_ElementInformation", false);
        // Runs after the window is hidden, so the reset leaves the panel ready for its next
        // OnShow.
        clear();
    }

    /// <summary>
    /// Looks the labels up again instead of reusing the cached ones, then sets every one of them to
    /// "0".
    /// </summary>
    private void clear()
    {
        for (int i = 0; i < 16 && i < mForceSpecialPropertyLabel.Length; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/at3/{0}", NameUIEquip_Lab_Force_SpecialProperty[i]);
            mForceSpecialPropertyLabel[i] = ObjectCommon.GetChildUILabel(mWindow, mSB.ToString());
            if (mForceSpecialPropertyLabel[i] != null)
            {
                mForceSpecialPropertyLabel[i].text = "0";
            }
        }

        for (int i = 0; i < 16 && i < mFendForceSpecialPropertyLabel.Length; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/at3/{0}", NameUIEquip_Lab_FendForce_SpecialProperty[i]);
            mFendForceSpecialPropertyLabel[i] = ObjectCommon.GetChildUILabel(mWindow, mSB.ToString());
            if (mFendForceSpecialPropertyLabel[i] != null)
            {
                mFendForceSpecialPropertyLabel[i].text = "0";
            }
        }


        // With both arrays null, the next InitSpecialPropertiesLabel returns at once and the zeros
        // stay.
        mForce = null;
        mFend = null;

    }
}
