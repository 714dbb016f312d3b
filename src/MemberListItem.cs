/*
 * Shows one group member as a row and reports checkbox clicks. Init looks up the labels and the
 * checkbox by child name once. setMemberByInfo fills them and unchecks the box. DataClear drops
 * the member and unchecks the box so the row can be reused.
 */
using Common;
using FenteDex;
using UnityEngine;

/// <summary>
/// A row of the group's member list: number, name, title and online state, and a checkbox whose
/// change the member panel follows (GEGROUPMEMBERCHECKCHANGED).
/// </summary>
public class MemberListItem : EXUIListItemTest
{
    public MemberInfo mMemberInfo;
    public ExUICheckbox uiCheckBox;

    private UILabel mIndexLabel;
    private UILabel mNameLabel;
    private UILabel mTitleLabel;
    private UILabel mStateLabel;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mIndexLabel = ObjectCommon.GetChildUILabel(obj, "l1");
        mNameLabel = ObjectCommon.GetChildUILabel(obj, "l2");
        mTitleLabel = ObjectCommon.GetChildUILabel(obj, "l3");
        mStateLabel = ObjectCommon.GetChildUILabel(obj, "l4");
        uiCheckBox = ObjectCommon.GetChildCheckBox(obj, "c1");
        if (uiCheckBox != null)
        {
            uiCheckBox.onClickEvent = OnCheckChanged;
        }
    }

    public override void DataClear()
    {
        mMemberInfo = null;
        if (uiCheckBox != null)
        {
            uiCheckBox.isChecked = false;
        }
    }

    public void setMemberByInfo(MemberInfo info, uint index)
    {
        mMemberInfo = info;
        if (uiCheckBox != null)
        {
            // The box is unchecked on every fill, so a reused row never carries the previous
            // member's check.
            uiCheckBox.isChecked = false;
        }
        if (mIndexLabel != null)
        {
            // The index is shown as passed; the caller decides whether counting starts at 0 or 1.
            mIndexLabel.text = index.ToString();
        }
        if (mNameLabel != null)
        {
            mNameLabel.text = info.name;
        }
        if (mTitleLabel != null)
        {
            // Title 0 reads GroupLeader, 1 reads DeputyLeader, and any other value reads
            // GroupMember; the chosen key is then looked up as a static string.
            string key = info.iuTitle == 0 ? "GroupLeader" : (info.iuTitle == 1 ? "DeputyLeader" : "GroupMember");
            mTitleLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(key);
        }
        if (mStateLabel != null)
        {
            mStateLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(info.isOnline ? "online" : "offline");
        }
    }

    private void OnCheckChanged()
    {
        // Posts the event without the row or the member, only the fact that some check changed.
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEGROUPMEMBERCHECKCHANGED);
    }
}
