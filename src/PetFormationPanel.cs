/// <summary>
/// Shows the current pet formation taken from the FormationManager singleton: its type, level,
/// score, name and skill text, one list row per member slot, and one lit formation icon. Awake
/// looks up child widgets by path and wires the three buttons. OnEnable refreshes at once and
/// subscribes to GEFlushDeputy and GEFlushFormation, and OnDisable removes the same two handlers.
/// FlushPanel fills the labels, then calls FlushMemberInfo and FlushEffect; each of these fetches
/// the current formation again and stops when there is none. Clicking a member row opens the
/// PPS_PetSelect window for that slot.
/// </summary>
internal class PetFormationPanel : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Number of formation icon slots: it sizes the icon array, sets how many paths Awake looks up,
    /// and bounds the loop in FlushEffect.
    /// </summary>
    private const int MAX_MEMBER_NB = 4;

    private ExUIRichLabel mVIPInfoLabel;
    private ExUIRichLabel mLevelLable;
    private ExUIRichLabel mScoreLable;
    private ExUIRichLabel mTypeDesc;
    private UILabel mNameLabe;
    private UILabel mSkillDesc;
    private UILabel mSkillDeseTitle;

    /// <summary>
    /// 阵法图标
    /// </summary>
    private UnityEngine.GameObject[] formationIcon = new UnityEngine.GameObject[MAX_MEMBER_NB];
    /// <summary>
    /// Receives one UIMemberInfo row per member slot, and is cleared on every member refresh and on
    /// destroy.
    /// </summary>
    private ExUIListViewTest mUIMemberList = null;

    /// <summary>
    /// StringBuilder
    /// </summary>
    private System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);
    private int mSelectFormationID;

    void Awake()
    {
        //更换阵法
        ExUIButton btnChange = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b2");
        if (btnChange != null)
        {
            btnChange.OnButtonClick = new TmUiEvent(OnChangeFormation);
        }

        //阵法属性
        ExUIButton btnPro = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b3");
        if (btnPro != null)
        {
            btnPro.OnButtonClick = new TmUiEvent(OnAttribute);
        }

        //阵法信息
        ExUIButton btnInfo = ObjectCommon.GetChildExUIButton(gameObject, "lv1/b1");
        if (btnInfo != null)
        {
            btnInfo.OnButtonClick = new TmUiEvent(OnFormationInfo);
        }

        //阵法vip
        mVIPInfoLabel = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl1");
        if (mVIPInfoLabel != null)
        {
            mVIPInfoLabel.text = string.Empty;
        }

        //阵法类型
        mTypeDesc = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl2");
        if (mTypeDesc != null)
        {
            mTypeDesc.text = string.Empty;
        }

        //阵法等级
        mLevelLable = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl3");
        if (mLevelLable != null)
        {
            mLevelLable.text = string.Empty;
        }

        //阵法分数
        mScoreLable = ObjectCommon.GetChildRichLabel(gameObject, "lv1/rl4");
        if (mScoreLable != null)
        {
            mScoreLable.text = string.Empty;
        }

        //阵法名称
        mNameLabe = ObjectCommon.GetChildUILabel(gameObject, "lv1/l6");
        if (mNameLabe != null)
        {
            mNameLabe.text = string.Empty;
        }

        //阵法描述
        mSkillDesc = ObjectCommon.GetChildUILabel(gameObject, "lv1/l4");
        if (mSkillDesc != null)
        {
            mSkillDesc.text = string.Empty;
        }

        //阵法描述title
        mSkillDeseTitle = ObjectCommon.GetChildUILabel(gameObject, "lv1/l3");

        //成员列表
        mUIMemberList = ObjectCommon.GetChildExUIListViewTest(gameObject, "lv1/sv/ExUIGrid/ExUIDragPanelContents/lv1");

        //阵法图标
        for (int i = 0; i < MAX_MEMBER_NB; i++)
        {
            // The shared builder is emptied before each format so the paths don't pile up; i = 0
            // gives "lv0/zhen1" and i = 3 gives "lv0/zhen4".
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("lv0/zhen{0}", i + 1);
            formationIcon[i] = ObjectCommon.GetChild(gameObject, mStrBuilder.ToString(), false);
            // Every icon starts hidden, and FlushEffect turns on at most one of them.
            formationIcon[i].gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        mVIPInfoLabel = null;
        mTypeDesc = null;
        mLevelLable = null;
        mScoreLable = null;
        mNameLabe = null;
        mSkillDesc = null;
        mSkillDeseTitle = null;
        // The rows are cleared through the list before the reference to it is dropped.
        if (mUIMemberList != null)
        {
            mUIMemberList.Clear();
        }
        mUIMemberList = null;
    }

    void OnEnable()
    {
        FlushPanel();
        // The refresh runs before subscribing, so the panel shows current data as soon as it is
        // enabled; both events end in FlushPanel.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFlushDeputy, OnFlushDeputy);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFlushFormation, OnFlushPanel);
    }

    void OnDisable()
    {
        // Removes exactly the two handlers added in OnEnable, so a disabled panel no longer reacts
        // to refresh events.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFlushDeputy, OnFlushDeputy);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFlushFormation, OnFlushPanel);
    }

    void OnQuitClick()
    {
        GameUIManager.instance.ShowWindow("PPe_Pet", false);
    }

    /// <summary>
    /// 更换阵法
    /// </summary>
    void OnChangeFormation()
    {
        //没有阵法数据
        FenteDex.PetFormation curForm = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        // With no current formation, the bulletin board opens with the FormationToolTip1 text
        // instead of the formation list. MsgPanelManager's type and text are set before
        // ShowWindow, so the board opens with that message.
        if (curForm == null)
        {
            FenteDex.Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
            FenteDex.Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("FormationToolTip1");
            GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
            return;
        }
        //打开阵法列表
        GameUIManager.instance.ShowWindow("PZF_ZhenFa", true);
    }

    void OnFlushPanel(ClientEvent eve)
    {
        FlushPanel();
    }

    /// <summary>
    /// 阵法属性
    /// </summary>
    void OnAttribute()
    {
        //没有阵法数据
        FenteDex.PetFormation curForm = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        // Same guard as OnChangeFormation, but it uses the FormationToolTip2 text and protects the
        // attribute window.
        if (curForm == null)
        {
            FenteDex.Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
            FenteDex.Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("FormationToolTip2");
            GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
            return;
        }
        GameUIManager.instance.ShowWindow("PPA_PetAttribute", true);
    }

    /// <summary>
    /// 阵法信息
    /// </summary>
    void OnFormationInfo()
    {
        FenteDex.PetFormation curForm = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        if (curForm == null)
        {
            FenteDex.Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
            FenteDex.Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("FormationToolTip1");
            GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true);
        }
        //没有阵法数据
        FenteDex.PetFormation plfff = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        // With no formation the method stops here, after the bulletin board message, so no tooltip
        // appears.
        if (plfff == null)
        {
            return;
        }
        string desc = plfff.GetForationDesc();
        // An empty description opens no tooltip.
        if (desc != string.Empty)
        {
            GameUITooltip.ShowELabelTooltip(desc);
        }
    }

    void FlushPanel()
    {
        //获取阵法数据
        FenteDex.PetFormation curForm = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        // With no formation, the labels keep their earlier text (or the blanks set in Awake), and
        // the member list and icons are not refreshed.
        if (curForm == null)
        {
            return;
        }

        //阵法类型显示
        if (mTypeDesc != null)
        {
            mTypeDesc.text = curForm.GetTypeDesc();
        }

        //阵法等级显示
        if (mLevelLable != null)
        {
            // For example, CurLevel 5 shows "Lv:5".
            mLevelLable.text = string.Format("Lv:{0}", curForm.CurLevel);
        }

        //阵法分数显示
        if (mScoreLable != null)
        {
            mScoreLable.text = curForm.Score.ToString();
        }

        //阵法名称显示
        if (mNameLabe != null)
        {
            mNameLabe.text = curForm.GetFormationName();
        }

        //技能显示
        string skillDesc = string.Empty;
        // The skill text and its title show only when IsSkillActive is true. Otherwise the
        // description is set to empty and the title is hidden, so no text is left over from a
        // formation that was shown before.
        bool isSkillDescActive = false;//阵法是否开启
        if (curForm.IsSkillActive())
        {
            skillDesc = curForm.GetSkillDesc();
            isSkillDescActive = true;
        }
        if (mSkillDesc != null)
        {
            mSkillDesc.text = skillDesc;
        }
        if (mSkillDeseTitle != null)
        {
            mSkillDeseTitle.gameObject.SetActive(isSkillDescActive);
        }

        //成员信息
        FlushMemberInfo();

        //阵法效果
        FlushEffect();
    }

    /// <summary>
    /// 阵法效果
    /// </summary>
    void FlushEffect()
    {
        //获取阵法数据
        FenteDex.PetFormation curForm = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        if (curForm == null)
        {
            return;
        }
        // Turns the member count into a zero-based icon index: 3 members light icon 2
        // ("lv0/zhen3") and hide the other three. A count of 0 gives -1, and a count above 4 gives
        // an index past the array, so in both cases every icon is hidden.
        int curMemberNb = curForm.GetCurMemberTotal() - 1;
        for (int i = 0; i < MAX_MEMBER_NB; i++)
        {
            if (formationIcon[i] == null)
            {
                continue;
            }
            if (i == curMemberNb)
            {
                formationIcon[i].gameObject.SetActive(true);
            }
            else
            {
                formationIcon[i].gameObject.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// 成员信息
    /// </summary>
    void FlushMemberInfo()
    {
        if (mUIMemberList == null)
        {
            return;
        }
        // The list is cleared before the formation check, so with no formation it stays empty
        // instead of keeping old rows.
        mUIMemberList.Clear();

        // 检测阵法数据
        FenteDex.PetFormation curForm = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetCurFormation();
        if (curForm == null)
        {
            return;
        }
        // One row is added for each slot counted here, whether the slot holds a member or not.
        int curMemberNb = curForm.GetCurMemberTotal();

        //显示已有数据
        for (int i = 0; i < curMemberNb; i++)
        {
            FenteDex.PetMemberInfo petInfo = new FenteDex.PetMemberInfo();
            if (petInfo == null)
            {
                continue;
            }
            // When the slot has no member data, the new PetMemberInfo gets only its Position set
            // to the slot index before it is shown.
            if (!curForm.GetMemberInfoByPosition(i, ref petInfo))
            {
                petInfo.Position = i;
            }
            UIMemberInfo info = mUIMemberList.AddElmToList<UIMemberInfo>();
            if (info != null)
            {
                info.SetMemberInfo(petInfo);
                // The loop index becomes the row's slot, which picks the position name and is
                // passed back to OnTabClicked.
                info.SetIndex((byte)i);
                // Every row reports clicks to the same panel handler, which tells the rows apart
                // by the byte index each one sends.
                info.mClicked = OnTabClicked;
            }
        }
    }

    /// <summary>
    /// 阵法信息更新
    /// </summary>
    /// <param name="eve"></param>
    void OnFlushDeputy(ClientEvent eve)
    {
        FlushPanel();
        FlushMemberInfo();
    }

    /// <summary>
    /// 选择成员
    /// </summary>
    /// <param name="index">阵法位置索引</param>
    void OnTabClicked(byte index)
    {

        // PPS_PetSelect receives two strings: the enum member name "enFormation" and the slot
        // index as text, for example "2" for the third slot.
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        list.Add(Common.TSelectPetType.enFormation.ToString());
        list.Add(index.ToString());
        GameUIManager.instance.ShowWindow("PPS_PetSelect", true, list);
    }
}
