/*
 * Confirm panel for entering the dungeon: OK looks up the dungeon sheet and sends an enter request
 * with its id, and Cancel hides the notice panel; show, close and remove do nothing.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;

public class UIGambleInfo : GameUIPanelBase
{
    #region Layer1
    private GameObject mWindow;

    #endregion

    #region MONO
    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        GameObject okGO = ObjectCommon.GetChild(mWindow, "b1");
        if (okGO != null)
        {
            UIEventListener listener = UIEventListener.Get(okGO);
            listener.onClick = OnClickOKButton;
        }

        GameObject cancleGo = ObjectCommon.GetChild(mWindow, "b2");
        if (cancleGo != null)
        {
            UIEventListener listener = UIEventListener.Get(cancleGo);
            listener.onClick = OnClickCancleButton;
        }
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }

    #endregion

    #region innerMethod
    //进入仙韵
    private void OnClickOKButton(GameObject go)
    {
        // If the sheet can't be loaded, the click does nothing and no request is sent.
        T3Sheets.DungeonSheet mDungeon = Singleton<SheetManager>.GetInstance().GetSheetByName("m007_1_cj.dungeon") as T3Sheets.DungeonSheet;
        if (null == mDungeon)
        {
            return;
        }

        T3MsgHandle.MsgDungeon.SendEnterDungeon(mDungeon.sheetID.ID, 0, 0);
    }

    private void OnClickCancleButton(GameObject go)
    {
        //关闭确认界面
        if (GameUIManager.instance.IsPanelVisible("PXN_XianyunNotice"))
        {
            // Hides the notice only if it is visible, so Cancel on a hidden notice does nothing.
            GameUIManager.instance.ShowWindow("PXN_XianyunNotice", false);
        }
    }
    #endregion

}
