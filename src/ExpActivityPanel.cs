/*
 * Popup that describes an experience multiplier activity. Awake finds the close button, the name
 * label, the icon and two text labels under Anchor/Window, and attaches a SimpleIcon to the icon
 * object. OnShow reads a sheet id from the PME_MultyExp show arguments, removes those arguments,
 * and fills the name, icon and factor from the activity sheet. The description is always the
 * ExpActivityDes static string.
 */
using System.Collections.Generic;
using FenteDex;
using T3Sheets;
using T3StringManager;
using UnityEngine;

public class ExpActivityPanel : GameUIPanelBase
{
    private SimpleIcon mIcon;
    private ExUIRichLabel mAcitvityName;
    private ExUIRichLabel mActivityDes;
    private ExUIRichLabel mAcitvityFactor;

    private void Awake()
    {
        GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        ExUIButton button = ObjectCommon.GetChildExUIButton(window, "lv1/b1");
        if (button != null)
        {
            button.OnButtonClick = this.OnCloseButtonClicked;
        }
        this.mAcitvityName = ObjectCommon.GetChildRichLabel(window, "lv1/it0/l1");
        GameObject iconGo = ObjectCommon.GetChild(window, "lv1/it0/it1/ss4", false);
        if (iconGo != null)
        {
            // SimpleIcon is added at runtime and pointed at the object's own UISprite.
            this.mIcon = iconGo.AddComponent<SimpleIcon>();
            if (this.mIcon != null)
            {
                this.mIcon.mSprite = iconGo.GetComponent<UISprite>();
            }
        }
        this.mActivityDes = ObjectCommon.GetChildRichLabel(window, "lv2/l1");
        this.mAcitvityFactor = ObjectCommon.GetChildRichLabel(window, "lv2/l2");
    }
    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        if (this.mActivityDes != null)
        {
            this.mActivityDes.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ExpActivityDes");
        }

        // 获取参数
        List<string> args = GameUIManager.instance.GetShowArgs("PME_MultyExp") as List<string>;
        ActivitySheet sheet = null;
        uint sheetId = 0;
        if (args != null && args.Count > 0)
        {
            // Only the first argument is used. A missing or non-numeric value leaves the sheet
            // null, so only the description is updated.
            if (uint.TryParse(args[0], out sheetId))
            {
                sheet = Singleton<SheetManager>.GetInstance().GetActivitySheet(sheetId);
            }
        }
        // Arguments are removed on every show, so reopening without new ones shows no activity
        // details. With no sheet, the name, icon and factor keep whatever an earlier show put
        // there.
        GameUIManager.instance.RemoveShowArgs("PME_MultyExp");

        //show in ui
        if (null != sheet)
        {
            if (this.mIcon != null)
            {
                this.mIcon.SetIcon(sheet.GetAtlas(), sheet.GetIcon());
            }
            if (this.mAcitvityName != null)
            {
                this.mAcitvityName.text = sheet.GetActivityName();
            }
            if (this.mAcitvityFactor != null)
            {
                // The factor is multiplied by 100 for display, so a factor of 2 reaches the format
                // string as 200.
                this.mAcitvityFactor.text = string.Format(StringManagerParser.instance().GetStaticStringVal("ExpActivityFor"), (sheet.GetActivityFactor() * 100));
            }
        }
    }
    private void OnCloseButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PME_MultyExp", false, null, null);
    }
    public override void OnRemove()
    {
    }
}
