/*
 * Runs the formation window: a list of formations and, for the selected one, its upgrade costs,
 * type and skill text, member positions and a layout icon. Awake binds the widgets, the buttons
 * and the four zhen icons, and it subscribes to GEFlushFormation, which OnRemove unsubscribes. The
 * selection lives in mCurFormationIndex, and row clicks reach SetCurFormationIndex through
 * UISFormInfo.mClicked; that call redraws the details and raises GEFormLvResetChange. Upgrade and
 * start-use send requests carrying the selected formation's ID, and the flush event rebuilds the
 * list and the details.
 */
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

internal class UISwitchFormationPanel : GameUIPanelBase
{

    private int mCurFormationIndex = 0; //记录当前选中阵法;
    /// <summary>
    /// Sizes formationIcon and bounds both the zhen1 to zhen4 lookup loop in Awake and the loop in
    /// FlushEffect.
    /// </summary>
    private const int MAX_MEMBER_NB = 4;
    private ExUIRichLabel mLabelLimitLevel;
    private ExUIRichLabel mLabelSpendMoney;
    private ExUIRichLabel mLabelSpendZhenQi;

    private UILabel mLabelTypeDesc;
    private UILabel mLabelSkillDesc;
    private UILabel mSkillDeseTitle;

    private ExUIListViewTest mUISMemberInfoList;
    private ExUIListViewTest mUISFormationList;
    private GameObject[] formationIcon = new GameObject[MAX_MEMBER_NB];
    /// <summary>
    /// Used only to build the icon paths in Awake; the other methods build their own
    /// StringBuilderEx.
    /// </summary>
    StringBuilderEx mStrBuilder = new StringBuilderEx(32); 

    void Awake()
    {
        GameObject winObject = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        if (winObject == null)
        {
            return;
        }
        mLabelLimitLevel = ObjectCommon.GetChildRichLabel(winObject, "zhenfa/lv1/rl1");
        if (mLabelLimitLevel != null)
        {
            mLabelLimitLevel.text = string.Empty;
        }

        mLabelSpendMoney = ObjectCommon.GetChildRichLabel(winObject, "zhenfa/lv1/rl3");
        if (mLabelSpendMoney != null)
        {
            mLabelSpendMoney.text = string.Empty;
        }

        mLabelSpendZhenQi = ObjectCommon.GetChildRichLabel(winObject, "zhenfa/lv1/rl2");
        if (mLabelSpendZhenQi != null)
        {
            mLabelSpendZhenQi.text = string.Empty;
        }

        // Unlike its neighbours, this label is resolved from the panel root rather than from
        // winObject, so its path is relative to gameObject.
        mLabelTypeDesc = ObjectCommon.GetChildUILabel(gameObject, "zhenfa/lv1/l2");
        if (mLabelTypeDesc != null)
        {
            mLabelTypeDesc.text = string.Empty;
        }

        mLabelSkillDesc = ObjectCommon.GetChildUILabel(winObject, "zhenfa/lv1/l4");
        if (mLabelSkillDesc != null)
        {
            mLabelSkillDesc.text = string.Empty;
        }

        mSkillDeseTitle = ObjectCommon.GetChildUILabel(winObject, "zhenfa/lv1/l3");
        if (mSkillDeseTitle != null)
        {
            mSkillDeseTitle.text = string.Empty;
        }

        // The member list sits under zhenfa and the formation list sits directly under the window.
        // Both are rebuilt with Clear plus AddElmToList on every refresh.
        mUISMemberInfoList = ObjectCommon.GetChildExUIListViewTest(winObject, "zhenfa/lv1/sv/ExUIGrid/ExUIDragPanelContents/list");
        mUISFormationList = ObjectCommon.GetChildExUIListViewTest(winObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list");
        ExUIButton childButton = ObjectCommon.GetChildExUIButton(winObject, "zhenfa/lv1/b1");
        if (childButton != null)
        {
            childButton.OnButtonClick = OnTipClieked;
        }
        childButton = ObjectCommon.GetChildExUIButton(winObject, "zhenfa/lv1/b2");
        if (childButton != null)
        {
            childButton.OnButtonClick = OnUpgradeClieked;
        }
        childButton = ObjectCommon.GetChildExUIButton(winObject, "zhenfa/lv1/b3");
        if (childButton != null)
        {
            childButton.OnButtonClick = OnDowngradeClieked;
        }

        childButton = ObjectCommon.GetChildExUIButton(winObject, "zhenfa/lv1/b4");
        if (childButton != null)
        {
            childButton.OnButtonClick = OnStartUseClieked;
        }

        childButton = ObjectCommon.GetChildExUIButton(winObject, "lv0/back1/b_close");
        if (childButton != null)
        {
            childButton.OnButtonClick = OnQuitClicked;
        }

        for (int i = 0; i < MAX_MEMBER_NB; i++)
        {
            this.mStrBuilder.Length = 0;
            // Builds the paths zhenfa/lv0/zhen1 through zhen4. Every icon starts hidden until
            // FlushEffect shows one.
            this.mStrBuilder.AppendFormat("zhenfa/lv0/zhen{0}", (i + 1));
            formationIcon[i] = ObjectCommon.GetChild(winObject, this.mStrBuilder.ToString(), false);
            formationIcon[i].gameObject.SetActive(false);
        }

        // Matched by the RemoveProcessFunction call in OnRemove.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFlushFormation, OnFlushFormation);
    }    

    /// <summary>
    /// Starting from -1 differs from any list index, so the first row click always passes the
    /// equality check in SetCurFormationIndex and redraws the details.
    /// </summary>
    public override void OnShow(System.Object showParam = null)
    {
        //给记录选中阵法设值;
        mCurFormationIndex = -1;
        FlushFormationList();
        FlushPanelInfo();
        FlushEffect();
        // Marks row 0 as pressed without selecting it; mCurFormationIndex stays -1 until a row is
        // clicked.
        ResetFormationListPress();
    }

    //重置阵型列表按钮始终为记录状态;
    void ResetFormationListPress()
    {
        if (mUISFormationList == null)
        {
            return;
        }
        for (int i = 0; i < mUISFormationList.GetCount(); i++)
        {
            UISFormInfo formInfo = mUISFormationList.GetElmBySlot(i) as UISFormInfo;
            if (formInfo == null)
            {
                continue;
            }
            // Only slot 0 gets the pressed state. Slots whose element is not a UISFormInfo are
            // skipped.
            if (i == 0)
            {
                formInfo.SetTabState(true);
            }
            else
            {
                formInfo.SetTabState(false);
            }
        }
    }

    /// <summary>
    /// Clears both lists before dropping the references, then unsubscribes the flush handler
    /// registered in Awake.
    /// </summary>
    public override void OnRemove()
    {
        mLabelLimitLevel = null;
        mLabelSpendMoney = null;
        mLabelSpendZhenQi = null;
        mLabelTypeDesc = null;
        mLabelSkillDesc = null;
        mSkillDeseTitle = null;
        if (mUISFormationList != null)
        {
            mUISFormationList.Clear();
        }
        mUISFormationList = null;
        if (mUISMemberInfoList != null)
        {
            mUISMemberInfoList.Clear();
        }
        mUISMemberInfoList = null;
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFlushFormation, OnFlushFormation);
    }

    public override void OnClose()
    {

    }

    private void OnQuitClicked()
    {
        // Hides this window by name through GameUIManager.
        GameUIManager.instance.ShowWindow("PZF_ZhenFa", false);
    }

    void OnFlushFormation(ClientEvent eve)
    {
        // Rebuilding the list resets the rows, but FlushEffect and ResetFormationListPress are not
        // rerun, so the zhen icon and the pressed tab keep their state.
        FlushFormationList();
        FlushPanelInfo();
    }

    void FlushFormationList()
    {
        if (mUISFormationList == null)
        {
            return;
        }
        mUISFormationList.Clear();

        //已开启阵型;        
        int OpenformationId = FenteDex.FormationManager.GetInstance().GetOpenFormationId();

        //已有阵型;
        int formationTotal = FenteDex.FormationManager.GetInstance().GetFormationTotal();

        // Each row is added before its formation is fetched, so a null formation leaves an
        // unfilled row in the list.
        for (int i = 0; i < formationTotal; i++)
        {
            UISFormInfo listItem = mUISFormationList.AddElmToList<UISFormInfo>();
            if (listItem == null)
            {
                continue;
            }

            FenteDex.PetFormation formation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(i);
            if (formation == null)
            {
                continue;
            }
            // A row shows the open state when its formation ID matches the manager's open
            // formation ID.
            bool IsFalg = (OpenformationId == formation.getFormationId()) ? true : false;
            int nLevel = formation.CurLevel;
            string sName = formation.GetFormationName();

            listItem.FlushSFormInfo(sName, nLevel, IsFalg);
            // The loop index is stored as a byte, and the row later hands this value back to
            // OnTabClicked.
            listItem.setIndex((byte)i);
            listItem.mClicked = OnTabClicked;
        }
    }

    void FlushPanelInfo()
    {
        // When no formation is found for the current index, nothing on the panel changes,
        // including the member list.
        FenteDex.PetFormation formation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (formation == null)
        {
            return;
        }

        int nLimitLevelVal = formation.GetGradeLimitNextLevel();
        int nSpendMoneyVal = formation.GetSpendMoneyNextLevel();
        int nSpendZhenQiVal = formation.GetSpendZhenQiNextLevel();

        if (mLabelLimitLevel != null)
        {
            mLabelLimitLevel.text = nLimitLevelVal.ToString();
        }

        if (mLabelSpendMoney != null)
        {
            // The money cost is compared against unbound money only.
            int nNoBoundMoney = FenteDex.MoneyManger.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
            StringBuilderEx mFormatBuilder = new StringBuilderEx();
            mFormatBuilder.AppendFormat("{0}{1}", nSpendMoneyVal.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
            string MoneyDesc = mFormatBuilder.ToString();

            // The cost is shown plainly when affordable and wrapped in TextRed otherwise: spending
            // 500 with 300 unbound money gives red text, while 300 with 300 stays plain.
            if (nSpendMoneyVal <= nNoBoundMoney)
            {
                mLabelSpendMoney.text = MoneyDesc;
            }
            else
            {
                mLabelSpendMoney.text = "<S=TextRed>" + MoneyDesc + "</S>";
            }
        }

        if (mLabelSpendZhenQi != null)
        {
            FenteDex.UserEntity player = EntityManager.GetInstance().GetUserEntity();
            if (player == null)
            {
                // A missing player returns from the whole method, which skips the type text, the
                // skill text and the member list refresh.
                return;
            }

            // Zhen qi is cast to int for this comparison, whereas OnUpgradeClieked compares
            // against the long value.
            int nZhenQiVal = (int)player.GetZhenQiValue();

            StringBuilderEx mFormatBuilder = new StringBuilderEx();
            mFormatBuilder.AppendFormat("{0}{1}", nSpendZhenQiVal.ToString(), "<I=1,30,30>#item_1:zhenqi_s</I>");
            string ZhenQiDesc = mFormatBuilder.ToString();
            if (nSpendZhenQiVal <= nZhenQiVal)
            {
                mLabelSpendZhenQi.text = ZhenQiDesc;
            }
            else
            {
                mLabelSpendZhenQi.text = "<S=TextRed>" + ZhenQiDesc + "</S>";
            }
        }

        if (mLabelTypeDesc != null)
        {
            mLabelTypeDesc.text = formation.GetTypeDesc();
        }

        //技能描述;
        string sSkillDes = string.Empty;
        // An inactive skill leaves the description empty and hides its title.
        bool bIsActive = false;
        if (formation.IsSkillActive())
        {
            sSkillDes = formation.GetSkillDesc();
            bIsActive = true;
        }

        if (mLabelSkillDesc != null)
        {
            mLabelSkillDesc.text = sSkillDes;
        }

        if (mSkillDeseTitle != null)
        {
            mSkillDeseTitle.gameObject.SetActive(bIsActive);
        }

        //列表阵位信息
        FlushMemberList();
    }

    void FlushMemberList()
    {
        if (mUISMemberInfoList == null)
        {
            return;
        }
        // The list is cleared before the null check, so an unknown index leaves the member list
        // empty.
        mUISMemberInfoList.Clear();

        FenteDex.PetFormation curFormation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (curFormation == null)
        {
            return;
        }
        int memberCount = curFormation.GetCurMemberTotal();
        for (int i = 0; i < memberCount; i++)
        {
            int coef = curFormation.GetPositionCoef(i);
            UISPositionInfo listItem = mUISMemberInfoList.AddElmToList<UISPositionInfo>();
            if (listItem != null)
            {
                // SetIndex must come first because setPositionCoef redraws the row, including the
                // position name looked up by index.
                listItem.SetIndex(i);
                listItem.setPositionCoef(coef);
            }
        }
    }

    void FlushEffect()
    {
        FenteDex.PetFormation curFormation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (curFormation == null)
        {
            return;
        }

        // Shows the single icon that matches the member count: 3 members shows zhen3 (slot 2) and
        // hides the rest, while 0 members or more than four hides them all.
        int memberCount = curFormation.GetCurMemberTotal() - 1;
        for (int i = 0; i < MAX_MEMBER_NB; i++)
        {
            if (formationIcon[i] == null)
            {
                continue;
            }
            if (i == memberCount)
            {
                formationIcon[i].gameObject.SetActive(true);
            }
            else
            {
                formationIcon[i].gameObject.SetActive(false);
            }
        }
    }

    void OnTipClieked()
    {
        FenteDex.PetFormation curFormation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (curFormation == null)
        {
            return;
        }
        string sDesc = curFormation.GetForationDesc();
        // An empty description shows no tooltip.
        if (sDesc != string.Empty)
        {
            GameUITooltip.ShowELabelTooltip(sDesc);
        }
    }

    void OnUpgradeClieked()
    {
        // Refreshes the cost labels first so that the red marking matches the amounts checked
        // below.
        FlushPanelInfo();

        FenteDex.PetFormation curFormation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (curFormation == null)
        {
            return;
        }
        int nSpendMoney = curFormation.GetSpendMoneyNextLevel();
        int nSpendZhenQi = curFormation.GetSpendZhenQiNextLevel();
        int nNoBoundMoney = FenteDex.MoneyManger.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);

        FenteDex.UserEntity player = EntityManager.GetInstance().GetUserEntity();
        if (player == null)
        {
            return;
        }
        long nZhenQi = player.GetZhenQiValue();

        // Zhen qi is checked before money, so when both fall short only the zhen qi message
        // appears and no request is sent.
        if (nSpendZhenQi > nZhenQi)
        {
            string ZhenQiMsg = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_zhenqi_not_enough");
            MsgPanelManager.GetInstance().msgType = Common.TMsgType.MsgString;
            MsgPanelManager.GetInstance().msgText = ZhenQiMsg;
            GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
            return;
        }

        if (nSpendMoney > nNoBoundMoney)
        {
            string MoneyMsg = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_money_not_enough");
            MsgPanelManager.GetInstance().msgType = Common.TMsgType.MsgString;
            MsgPanelManager.GetInstance().msgText = MoneyMsg;
            GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
            return;
        }
        // The formation is fetched again by the same index, and its ID identifies the upgrade in
        // the request.
        FenteDex.PetFormation tarFormation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (tarFormation == null)
        {
            return;
        }
        T3MsgHandle.MsgMagicWeapon.SendFormUpgrade(tarFormation.getFormationId());
    }

    void OnDowngradeClieked()
    {
        List<string> argc = new List<string>();
        // The demotion window receives the selected index as a string, not the formation ID.
        argc.Add(mCurFormationIndex.ToString());
        GameUIManager.instance.ShowWindow("PZD_ZhenfaDemotion", true, argc);
    }

    void OnStartUseClieked()
    {
        FenteDex.PetFormation curFormation = FenteDex.FormationManager.GetInstance().GetFormationByIndex(mCurFormationIndex);
        if (curFormation == null)
        {
            return;
        }
        // Sends the selected formation's ID; no local state changes here.
        T3MsgHandle.MsgMagicWeapon.SendStartUse(curFormation.getFormationId());
    }

    void OnTabClicked(byte index)
    {
        // Row clicks arrive as the byte stored by setIndex and widen to int here.
        SetCurFormationIndex(index);
    }

    void SetCurFormationIndex(int Index)
    {
        // Repeat clicks on the selected row do nothing, which is why OnShow starts from -1.
        if (this.mCurFormationIndex == Index)
        {
            return;
        }
        this.mCurFormationIndex = Index;
        FlushPanelInfo();
        FlushEffect();
        // The change event is raised after the redraw and carries the new index as its parameter.
        ClientEvent newEve = FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFormLvResetChange);
        if (newEve != null)
        {
            newEve.SetID(Common.GameEventID.GEFormLvResetChange);
            newEve.AddParameter(this.mCurFormationIndex);
        }
    }
}
