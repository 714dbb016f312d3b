/*
 * Lists offline magic weapons that can be borrowed and turns a chosen entry into a request to
 * enter the current dungeon. Awake wires the quit button and subscribes to GESelectBorrowPet, and
 * OnRemove undoes both, so the two must stay paired. OnShow rebuilds the list from
 * MagicWeaponManager's offline list on every show. A list row raises the event after its
 * confirmation, and OnBorrowPetSelected reads the character id it carries, sends the enter request
 * and hides the "PBP_BorrowPet" window.
 */
using FenteDex;
using Common;
using UnityEngine;
using T3MsgHandle;

internal class MagicWeaponBorrowPanel : GameUIPanelBase
{
    private ExUIListViewTest mPetList;

    public MagicWeaponBorrowPanel()
    {
        return;
    }

    private void Awake()
    {
        GameObject found = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        ExUIButton chlidButton = ObjectCommon.GetChildExUIButton(found, "b1");
        if (chlidButton != null)
        {
            chlidButton.OnButtonClick = new TmUiEvent(this.OnQuitClicked);
        }
        this.mPetList = ObjectCommon.GetChildExUIListViewTest(found, "sv/ExUIGrid/ExUIDragPanelContents/lv1");
        // The matching RemoveProcessFunction is in OnRemove, so selection events reach this panel
        // only between those two calls.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESelectBorrowPet, new ClientEventManager.VoidDelegate(this.OnBorrowPetSelected));
        return;
    }

    public override void OnRemove()
    {
        GameObject found = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        ExUIButton chlidButton = ObjectCommon.GetChildExUIButton(found, "b1");
        if (chlidButton != null)
        {
            chlidButton.OnButtonClick = null;
        }
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESelectBorrowPet, new ClientEventManager.VoidDelegate(this.OnBorrowPetSelected));
        return;
    }

    public override void OnClose()
    {
        return;
    }

    public override void OnShow(object showParam = null)
    {
        this.BuildBorrowList();
        return;
    }

    private void OnBorrowPetSelected(ClientEvent eve)
    {
        ulong petId = 0;
        // Index 0 holds the owner's _CharId, which UIFakePet.RealBorrowClicked adds as the event's
        // only parameter.
        eve.GetParameterUInt64(ref petId, 0);
        // enter dungeon
        MsgDungeon.SendEnterDungeon(Singleton<DungeonManager>.GetInstance().GetCurrentDungeonDetail().StaticSheet.sheetID.ID, 0, petId);
        GameUIManager.instance.ShowWindow("PBP_BorrowPet", false, null, null);
        return;
    }

    private void BuildBorrowList()
    {
        if (this.mPetList == null)
        {
            return;
        }
        // Clearing first keeps repeated OnShow calls from stacking duplicate rows.
        this.mPetList.Clear();
        int i = 0;
        while (i < MagicWeaponManager.GetInstance().mOffLineMWList.Count)
        {
            // One UIFakePet row is added per offline entry, in list order, so slot 0 is the first
            // entry and an empty list leaves no rows.
            UIFakePet item = this.mPetList.AddElmToList<UIFakePet>();
            item.fill(MagicWeaponManager.GetInstance().mOffLineMWList[i]);
            i++;
        }
        return;
    }

    private void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PBP_BorrowPet", false, null, null);
        return;
    }

    public GameObject GetDefaultObj()
    {
        // Returns null when slot 0 is not a UIFakePet, for example when the list has no rows.
        UIFakePet pet = this.mPetList.GetElmBySlot(0) as UIFakePet;
        if (pet == null)
        {
            return null;
        }
        return pet.mButtonObj;
    }
}
