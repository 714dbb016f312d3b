/*
 * Shows one gem socket: a lock overlay while it is closed, and the set gem's icon and quality
 * frame. The public fields must be filled before InitGemSlot runs. InitGemSlot wires the button,
 * builds the icon and loads the socket's state from GemSlotManager through the two property
 * setters. Later updates go through the same setters, which redraw at once. A click tells the
 * panel which socket is current and presses the equipment tab.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;
using Common;

/// <summary>
/// One gem socket of an equipment piece in the gem window: whether it is open and the gem set in
/// it, first from GemSlotManager, then as the window updates it. A click makes it the panel's
/// current socket.
/// </summary>
class UIGemSlot : MonoBehaviour
{
    /// <summary>
    /// Set by the creator before InitGemSlot; mGemSlotType and mIndex select the socket.
    /// </summary>
    public UIEquip_GemSlot mEquipGemSlot;
    public TGemSlotType mGemSlotType;
    public byte mIndex;
    public UIGemPanel mGemPanel;

    private GameObject mLockObj;
    private UIIconBase mGemIcon;
    private bool mEnable;
    private uint mSheetID;
    private ItemSheet mItemSheet;

    /// <summary>
    /// The lock object is shown exactly when the socket is closed.
    /// </summary>
    public bool slotEnable
    {
        get { return mEnable; }
        set
        {
            mEnable = value;
            if (mLockObj != null)
            {
                mLockObj.SetActive(!mEnable);
            }
        }
    }

    public uint gemSheetID
    {
        get { return mSheetID; }
        // Sheet id 0, or an unknown id, leaves itemSheet null and the icon cleared and hidden.
        set
        {
            mSheetID = value;
            mItemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mSheetID);
            // Before InitGemSlot there is no icon, so only the id and the sheet are stored.
            if (mGemIcon == null)
            {
                return;
            }
            mGemIcon.ClearItem();
            if (mItemSheet != null)
            {
                mGemIcon.FlushItemIcon(mItemSheet.m_Atlas, mItemSheet.m_Icon);
                mGemIcon.FlushQualityIcon(UIIconBase.DefaultAtlas, mGemIcon.GetQualityIconName(mItemSheet.ItemClass));
            }
        }
    }

    public ItemSheet itemSheet
    {
        get { return mItemSheet; }
    }

    public void InitGemSlot()
    {
        ExUIButton button = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        if (button != null)
        {
            button.OnButtonClick = OnClick;
        }
        mLockObj = ObjectCommon.GetChild(gameObject, "ss_suo");
        // The icon is built before the setters below run, so they can draw.
        mGemIcon = gameObject.AddComponent<UIIconBase>();
        mGemIcon.spirteIcon = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, "ss_icon");
        mGemIcon.qualityIcon = ObjectCommon.GetChildComponent<UISlicedSprite>(gameObject, "ss_class");

        GemSlot slot = Singleton<GemSlotManager>.GetInstance().GetGemSlot(mGemSlotType, mIndex);
        // A socket that GemSlotManager does not know is shown closed and empty.
        slotEnable = slot != null && slot.GetEnable();
        gemSheetID = slot == null ? 0 : slot.GetSheetID();
    }

    private void OnClick()
    {
        // Either target may be unset, and each is skipped when null.
        if (mGemPanel != null)
        {
            mGemPanel.SetCurGemSlot(mGemSlotType, mIndex);
        }
        if (mEquipGemSlot != null)
        {
            mEquipGemSlot.SetTabPressed(true);
        }
    }
}
