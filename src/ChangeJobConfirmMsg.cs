/*
 * Shows the confirmation step of a job change. On show it reads a role number and a sex number,
 * passed as a two-string list under the "PCM_ChangeJobMessage" key, and builds a label from
 * localized sex and role strings. It also totals the zhenqi and money refunds of each phrase in
 * the phrase manager and shows the configured job-change item with the count held in the equip
 * bag. Awake must run first, since it resolves the widgets and the item sheet ID that OnShow and
 * the buttons use. Confirming needs at least one such item, hides the panel and sends the change
 * request; cancel and close only hide it.
 */
using UnityEngine;

/// <summary>
/// 转职确认界面
/// </summary>
public class ChangeJobConfirmMsg : GameUIPanelBase
{
    public ChangeJobConfirmMsg() { }

    private void Awake()
    {
        // If "Anchor/Window" is missing, Awake returns here and every widget and itemSheetID stay
        // null; FlushItem and OnOKClicked then return at their itemSheetID checks.
        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (null == mWindow)
        {
            return;
        }
        mBtnOK = ObjectCommon.GetChildExUIButton(mWindow, "b1");
        if (null != mBtnOK)
        {
            mBtnOK.OnButtonClick = OnOKClicked;
        }
        mBtnCancel = ObjectCommon.GetChildExUIButton(mWindow, "b2");
        if (null != mBtnCancel)
        {
            mBtnCancel.OnButtonClick = OnCancelClicked;
        }
        mBtnClose = ObjectCommon.GetChildExUIButton(mWindow, "b_close");
        if (null != mBtnClose)
        {
            mBtnClose.OnButtonClick = OnCloseClicked;
        }
        mSexRole = ObjectCommon.GetChildUILabel(mWindow, "lv1/l1");
        mZhenQiLable = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l6");
        mMoneyLable = ObjectCommon.GetChildRichLabel(mWindow, "lv1/l7");

        GameObject item = ObjectCommon.GetChild(mWindow, "it1", false);
        if (item != null)
        {
            // The item widget is added at run time onto the "it1" child; FlushItem later fills it
            // and OnItemClick shows its tooltip.
            mUIItem = item.AddComponent<UIGameItemEx2>();
            if (mUIItem != null)
            {
                mUIItem.SetOnClicked(OnItemClick);
            }
        }
        // The sheet ID is filled from the common logic config value; its Name is the key that both
        // FlushItem and OnOKClicked pass to the inventory count.
        itemSheetID = new T3Sheets.SheetID();
        string nameStr = xyjClient.CommonLogicCfg.ChangeJobItemSheetID;
        itemSheetID.SetSheetID(nameStr);
    }

    void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }
        // Clicking the item shows the tooltip of whatever sheet the widget holds, in the bag
        // tooltip style; a widget with no sheet shows nothing.
        T3Sheets.ItemSheet item = obj.GetSheet();
        if (item != null)
        {
            string strTip =  item.GetTooltip
                             (
                            FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(),
                            true
                            );
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(strTip);
        }

    }
    public override void OnShow(object showParam = null)
    {
        // The arguments are read once and then removed, so a later show with no new arguments
        // keeps the previous selectedRole and selectedSex. A list of any length other than 2 is
        // ignored and left in place.
        System.Collections.Generic.List<string> openArg = GameUIManager.instance.GetShowArgs("PCM_ChangeJobMessage") as System.Collections.Generic.List<string>;
        if (openArg != null && openArg.Count == 2)
        {
            try 
            { 
                // If openArg[1] fails to convert, selectedRole has already been updated and keeps
                // its new value; the exception message is logged and the arguments are still
                // removed.
                selectedRole = System.Convert.ToInt32(openArg[0]); 
                selectedSex  = System.Convert.ToInt32(openArg[1]); 
            } 
            catch (System.Exception exception) 
            { 
                Common.DebugLog.LogException(exception.Message); 
            }
            GameUIManager.instance.RemoveShowArgs("PCM_ChangeJobMessage");
        }

        string strTemp = string.Empty;
        // 0 selects the male string; any other value, including the initial -1, selects the female
        // one.
        if (0 == selectedSex)
        {
            strTemp += T3StringManager.StringManagerParser.instance().GetStaticStringVal("SexMale");
        }
        else
        {
            strTemp += T3StringManager.StringManagerParser.instance().GetStaticStringVal("SexFemale");
        }

        // Roles 1 to 4 each add a role name; any other value adds nothing, so the label shows only
        // the sex. For example, arguments "2" and "0" give SexMale followed by XianYi.
        if (1 == selectedRole)
        {
            strTemp += T3StringManager.StringManagerParser.instance().GetStaticStringVal("WuSheng");
        }
        else if (2 == selectedRole)
        {
            strTemp += T3StringManager.StringManagerParser.instance().GetStaticStringVal("XianYi");
        }
        else if (3 == selectedRole)
        {
            strTemp += T3StringManager.StringManagerParser.instance().GetStaticStringVal("WuLing");
        }
        else if (4 == selectedRole)
        {
            strTemp += T3StringManager.StringManagerParser.instance().GetStaticStringVal("FeiYu");
        }
        mSexRole.text = strTemp;

        // Each non-null phrase adds its skill's BackZhenQi and BackMoney, so an empty list shows 0
        // and 0. A null list returns before the labels and FlushItem run, which leaves their
        // earlier contents on screen.
        int zhenqiNum = 0;
        int moneyNum = 0;
        System.Collections.Generic.List<FenteDex.Phrase> phraseList = FenteDex.Singleton<FenteDex.PhraseManager>.GetInstance().GetPhraseList();
        if (phraseList == null)
        {
            return;
        }

        for (int i = 0; i < phraseList.Count; i++)
        {
            FenteDex.Phrase item = phraseList[i];
            if (item == null)
            {
                continue;
            }
            zhenqiNum += item.GetSkillInfo().BackZhenQi;
            moneyNum += item.GetSkillInfo().BackMoney;
        }

        if (mZhenQiLable != null)
        {
            // The number is followed by rich-label markup that draws an inline icon at 30 by 30.
            mZhenQiLable.text = string.Format("{0}{1}", zhenqiNum.ToString(), "<I=1,30,30>#item_1:zhenqi_s</I>");
        }
        if (mMoneyLable != null)
        {
            mMoneyLable.text = string.Format("{0}{1}", moneyNum.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
        }

        FlushItem();
    }

    void FlushItem()
    {
        if (itemSheetID == null)
        {
            return;
        }
        T3Sheets.ItemSheet sheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(itemSheetID.Name);
        // Only the enBagEquip location is counted; the sheet and this count are handed to the item
        // widget together.
        int num = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheetID.Name, TItemAssemble.enBagEquip);
        if (mUIItem == null)
        {
            return;
        }
        mUIItem.SetSheet(sheet, num);

    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
    // 转职确认界面点击确定
    void OnOKClicked()
    {
        // 判断是否有转职卡
        if (itemSheetID == null)
        {
            return;
        }
        
        // The count is read again at click time instead of reusing the displayed value, so
        // inventory changes made while the panel is open are taken into account. One item is
        // enough to pass this check.
        int num = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheetID.Name, TItemAssemble.enBagEquip);
        if (num < 1)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CHANGE_JOB_NOITEM");
            return;
        }   
        // The panel is hidden before the request is sent; this class handles no reply.
        GameUIManager.instance.ShowWindow("PCM_ChangeJobMessage", false);
        T3MsgHandle.MsgChangeJob.AskChangeJob(selectedRole, selectedSex);
    }

    // 转职确认界面点击取消
    void OnCancelClicked()
    {
        GameUIManager.instance.ShowWindow("PCM_ChangeJobMessage", false);
    }

    // 转职确认界面点击关闭
    void OnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PCM_ChangeJobMessage", false);
    }

    // 转职确认界面点击关闭
    void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PCM_ChangeJobMessage", false);
    }

    private GameObject mWindow;
    private ExUIButton mBtnOK;
    private ExUIButton mBtnCancel;
    private ExUIButton mBtnClose;
    private UILabel mSexRole;
    private ExUIRichLabel mZhenQiLable;
    private ExUIRichLabel mMoneyLable;
    private UIGameItemEx2 mUIItem;
    private T3Sheets.SheetID itemSheetID;

    /// <summary>
    /// Both stay -1 until OnShow parses arguments.
    /// </summary>
    private int selectedRole = -1;
    private int selectedSex = -1;
}
