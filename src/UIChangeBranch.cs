/*
 * Runs the server line (branch) selection panel. On show it makes one list entry per server line,
 * reusing clones from earlier shows, creating new ones from a hidden template and checking the
 * entry for the current line. Confirm is limited to one request per 1.5 seconds of real time. It
 * hides the panel and, subject to a wild-PvP dungeon check, requests the first checked line if it
 * differs from the current one. mBranchList and mCloneList are filled together and stay aligned by
 * index.
 */
using UnityEngine;

public class UIChangeBranch : GameUIPanelBase
{
    public UIChangeBranch() { }

    /// <summary>
    /// In seconds, compared against Time.realtimeSinceStartup.
    /// </summary>
    private const float     RequestInternelProtect  = 1.5f;

    private GameObject      mWindow;
    private ExUIGrid        mChanelGrid             = null;  // 分线列表grid
    private GameObject      mItTemplate;                     // 模版
    private GameObject      mItTemplateParent       = null;
    private GameObject      mGridObj                = null; // 用来挂脚本
    private ExUIButton      mConfirmBtn             = null;
    /// <summary>
    /// Reset to 0 in OnClose, so each reopening starts unthrottled, except within the first 1.5
    /// seconds after startup.
    /// </summary>
    private float           mLastRequireTimeStamp   = 0.0f;

    // 缓冲列表
    private System.Collections.Generic.List<UIBranchItem>   mBranchList = new System.Collections.Generic.List<UIBranchItem>();
    private System.Collections.Generic.List<GameObject>     mCloneList  = new System.Collections.Generic.List<GameObject>();

    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (null == mWindow)
        {
        }

        ExUIButton closebutton = ObjectCommon.GetChildExUIButton(mWindow, "lv1/b2");
        if (closebutton != null)
        {
            closebutton.OnButtonClick = OnCloseButton;
        }

        mChanelGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "lv2/sv1/ExUIGrid");
        mGridObj    = ObjectCommon.GetChild(mWindow, "lv2/sv1/ExUIGrid", false);
        if (null == mChanelGrid)
        {
        }

        
        // The template stays hidden; clones are added under its parent, the grid object.
        mItTemplate = ObjectCommon.GetChild(mWindow, "lv2/sv1/ExUIGrid/fenxian", false);
        if (null != mItTemplate)
        {
            mItTemplateParent = mItTemplate.transform.parent.gameObject;
            mItTemplate.SetActive(false);
        }

        mConfirmBtn = ObjectCommon.GetChildExUIButton(mWindow, "lv1/b1");
        if (mConfirmBtn != null)
        {
            mConfirmBtn.OnButtonClick = OnConfirmeClick;
        }
    }

    // 生成显示的物件实体
    public override void OnShow(object showParam = null)
    {
        uint branchNum = FenteDex.Singleton<ServerBranchManager>.GetInstance().mLines;
        GameObject go = null;
        byte lineNum = UIMoneyPanel.S_LineNum;

        // 清除现有节点
        for (int i = 0; i < mBranchList.Count; i++)
        {
            if (mBranchList[i] != null)
            {
                mCloneList[i].SetActive(false);
            }
        }
        
        // i is the 1-based line number and i - 1 its list index. For example, 3 lines on the first
        // show create 3 clones; a later show with 2 lines leaves the third hidden, and one with 5
        // lines creates clones 4 and 5. Reused clones keep the label set when they were created,
        // which still matches because indexes never shift.
        for (int i = 1; i <= branchNum;  i++)
        {
            if ((i-1) < mCloneList.Count)
            {
                mCloneList[i-1].SetActive(true);
            }
            else
            {
                go = NGUITools.AddChild(mItTemplateParent, mItTemplate);
                go.SetActive(true);

                UIBranchItem node = new UIBranchItem();
                if (node != null)
                {
                    node.Init(go, mGridObj);
                    node.SetButtonText(i.ToString());
                }
                mBranchList.Add(node);
                mCloneList.Add(go);
            }

            // 需要在此切换当前选择
            if (i == lineNum && (i-1) < mBranchList.Count)
            {
                mBranchList[i - 1].SetCheck(true);
            }
        }

        // 重新定位
        if (null != mChanelGrid)
        {
            mChanelGrid.Reposition();
        }
    }

    private void OnCloseButton()
    {
        GameUIManager.instance.ShowWindow("PBa_branch", false);
    }

    private void OnConfirmeClick()
    {
        // Requests closer together than RequestInternelProtect seconds only show a message.
        if ((UnityEngine.Time.realtimeSinceStartup - mLastRequireTimeStamp) < RequestInternelProtect)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("CLIENT_REQUIRE_TOO_FREQUENCLY");
            return;
        }

        // The panel is hidden and the timestamp recorded before the dungeon check, so a change
        // blocked below still starts the 1.5-second wait.
        GameUIManager.instance.ShowWindow("PBa_branch", false);
        mLastRequireTimeStamp = UnityEngine.Time.realtimeSinceStartup;

        // When this setting is 1 and the player is in a WildPvP dungeon, the line changes only if
        // IsAbandonLeaveDungeon returns true or there is no user entity; in every other case it
        // changes directly.
        if (xyjClient.Setting.IsExecuteLeaveDungeon == 1)
        {
            if (FenteDex.Singleton<FenteDex.DungeonManager>.GetInstance().GetDunType() == Common.TDungeonType.WildPvP)
            {
                FenteDex.UserEntity userEntity = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
                bool canChangJob = true;
                if (userEntity != null)
                {
                    canChangJob = userEntity.IsAbandonLeaveDungeon();
                }

                if (canChangJob)
                {
                    ChangeLine();
                }
            }
            else
            {
                ChangeLine();
            }
        }
        else
        {
            ChangeLine();
        }
    }

    private void ChangeLine()
    {
        // The first checked entry wins, and index i becomes line i + 1; 0 means nothing is
        // checked. No request is sent when nothing is checked or the chosen line is the current
        // one.
        byte lineNum = 0;
        for (int i = 0; i < mBranchList.Count; i++)
        {
            if (mBranchList[i].mCheckBox != null && mBranchList[i].mCheckBox.isChecked)
            {
                lineNum = (byte)(i + 1);
                break;
            }
        }

        if (lineNum == 0 || lineNum == UIMoneyPanel.S_LineNum)
        {
            return;
        }

        T3MsgHandle.MsgBranchCast.RequireChangeLine(lineNum);
    }

    public override void OnClose()
    {
        mLastRequireTimeStamp = 0.0f;
    }

    public override void OnRemove()
    {
        mWindow = null;
        mBranchList.Clear();
        mCloneList.Clear();
    }
}
