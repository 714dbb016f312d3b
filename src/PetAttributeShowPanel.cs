/*
 * Shows a list holding one attribute element that is rebuilt on each show and reflushed when the
 * all-attribute event fires. Awake subscribes to that event and OnRemove unsubscribes.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;
using T3StringManager;
using Common;

class PetAttributeShowPanel : GameUIPanelBase
{

    public const int FACTOR = 10000;
    private ExUIButton closeButton;
    private ExUIListViewTest mUIFormationList;

    void Awake()
    {
        // Returning here skips both the list lookup and the subscription, so OnShow does nothing
        // and the handler is never registered.
        GameObject window = ObjectCommon.GetChild(gameObject,"Anchor/Window",false);
        if(window == null)
        {
            Debug.Log("can not find PetAttribute Panel!");
            return;
        }


        //关闭按钮
        this.closeButton = ObjectCommon.GetChildExUIButton(window, "b_close");
        if (this.closeButton != null)
        {
            this.closeButton.OnButtonClick = OnButtonQuitClicked;
        }


        this.mUIFormationList = ObjectCommon.GetChildExUIListViewTest(window, "sv/ExUIGrid/ExUIDragPanelContents/mission");
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGetCharacterAllAttribute, OnCharacterAllAttributeChange);
    }

    public override void OnShow(object showParam = null)
    {
        if (this.mUIFormationList == null)
        {
            return;
        }

        this.mUIFormationList.Clear();
        // This single element sits in slot 0, where the event handler looks it up.
        UIFormationAttribute uIItem = this.mUIFormationList.AddElmToList<UIFormationAttribute>();
        if (uIItem != null)
        {
            uIItem.FlushItem();
        }

    }

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGetCharacterAllAttribute, OnCharacterAllAttributeChange);
    }

    public override void OnClose()
    {
    }

    private void OnCharacterAllAttributeChange(ClientEvent eve)
    {
        if (this.mUIFormationList == null)
        {
            return;
        }

        UIFormationAttribute uIItem = this.mUIFormationList.GetElmBySlot(0) as UIFormationAttribute;
        if (uIItem != null)
        {
            uIItem.FlushItem();
        }
    }
    
    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PPA_PetAttribute", false);
    }

}
