/// <summary>
/// Draws one row of the formation member list. Init looks up the child widgets under the given
/// object; SetMemberInfo stores member data and draws it; SetIndex records the slot and shows its
/// position name from FormationManager. A non-zero PetId is looked up through MagicWeaponManager to
/// get a weapon and its sheet, which give the name, level, quality icon and portrait. Both buttons
/// report the stored slot through mClicked, and DataClear resets the visuals so a reused row starts
/// empty.
/// </summary>
internal class UIMemberInfo : EXUIListItemTest
{
    private byte mPosition;
    /// <summary>
    /// Holds the data last passed to SetMemberInfo; FlushInfo draws from it and does nothing while
    /// it is null.
    /// </summary>
    private FenteDex.PetMemberInfo mMemberInfo = null;

    private ExUIRichLabel mNameLabel;
    private UILabel mLevelLable;
    private UILabel mPositionName;
    private SimpleIcon mIcon;
    private SimpleIcon mQualityIcon;
    private UISlicedSprite mJiaHao;

    /// <summary>
    /// 选择宠物
    /// </summary>
    public Common.ByteDelegate mClicked;

    public override void Init(UnityEngine.GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // The base Init runs only after the null check, so a null object leaves the row with no
        // widgets found.
        base.Init(obj);

        //加号
        mJiaHao = ObjectCommon.GetChildUISlicedSprite(obj, "it1/jiahao");
        UILabel emptyLabel = ObjectCommon.GetChildUILabel(obj, "it1/l2");
        // The "it1/l2" label is hidden at once and is not kept in a field.
        emptyLabel.gameObject.SetActive(false);

        //名称
        mNameLabel = ObjectCommon.GetChildRichLabel(obj, "l1");
        if (mNameLabel != null)
        {
            mNameLabel.text = string.Empty;
        }

        //等级
        mLevelLable = ObjectCommon.GetChildUILabel(obj, "l2");
        if (mLevelLable != null)
        {
            mLevelLable.text = string.Empty;
        }

        //位置
        mPositionName = ObjectCommon.GetChildUILabel(obj, "l5");
        mPositionName.text = string.Empty;

        //选择宠物
        ExUIButton btn = ObjectCommon.GetChildExUIButton(obj, "it1/b1");
        if (btn != null)
        {
            // The inner "it1/b1" button and the outer "b1" button both call the same handler, so
            // either area selects the slot.
            btn.OnButtonClick = OnTabClicked;
        }
        btn = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (btn != null)
        {
            btn.OnButtonClick = OnTabClicked;
        }

        //头像
        mIcon = ObjectCommon.AddChildSimpleIcon(obj, "it1/ss2");
        if (mIcon != null)
        {
            // The portrait stays hidden until FlushInfo finds a weapon sheet.
            mIcon.gameObject.SetActive(false);
        }

        //品质
        mQualityIcon = ObjectCommon.AddChildSimpleIcon(obj, "it1/ss3");
    }
    public override void Release()
    {
        mNameLabel = null;
        mLevelLable = null;
        mMemberInfo = null;
        mPositionName = null;
        // Dropping the callback stops a released row from calling back into the panel.
        mClicked = null;
        base.Release();
    }

    /// <summary>
    /// 设置成员信息
    /// </summary>
    /// <param name="Info">成员信息</param>
    public void SetMemberInfo(FenteDex.PetMemberInfo Info)
    {
        mMemberInfo = Info;
        FlushInfo();
    }

    /// <summary>
    /// 索引
    /// </summary>
    /// <param name="nIndex"></param>
    public void SetIndex(byte nIndex)
    {
        mPosition = nIndex;
        if (mPositionName != null)
        {
            mPositionName.text = FenteDex.Singleton<FenteDex.FormationManager>.GetInstance().GetPositionName(mPosition);
        }
    }

    /// <summary>
    /// 刷新信息
    /// </summary>
    void FlushInfo()
    {
        if (mMemberInfo == null)
        {
            return;
        }

        string iconName = string.Empty;
        string lvShow = string.Empty;
        bool bFlag = false;
        T3Sheets.MagicWeaponSheet sheet = null;
        //成员信息
        if (mMemberInfo.PetId != 0)
        {
            FenteDex.MagicWeapon weapon = FenteDex.Singleton<FenteDex.MagicWeaponManager>.GetInstance().GetMagicWeapnById(mMemberInfo.PetId);
            if (weapon != null)
            {
                sheet = weapon.GetSheet();
                if (sheet != null)
                {
                    iconName = sheet.GetName();
                    // For example, weapon level 12 gives "Lv:12".
                    lvShow = string.Format("{0}{1}", "Lv:", weapon.GetLevel());
                    mJiaHao.gameObject.SetActive(false);
                    bFlag = true;
                }
                if (mQualityIcon != null)
                {
                    FenteDex.Singleton<FenteDex.MagicWeaponManager>.GetInstance().FlushQualityIcon(sheet, mQualityIcon);
                }
            }
        }

        //名称
        if (mNameLabel != null)
        {
            mNameLabel.text = iconName;
        }

        //level显示
        if (mLevelLable != null)
        {
            mLevelLable.text = lvShow;
        }

        //头像
        if (mIcon != null && bFlag)
        {
            mIcon.gameObject.SetActive(true);
            mIcon.SetIcon(sheet.GetAtlas(), sheet.GetSprite());
        }
    }

    void OnTabClicked()
    {
        if (mClicked != null)
        {
            // Sends the slot given by SetIndex, which is the list index the panel used.
            mClicked((byte)mPosition);
        }
    }

    public override void DataClear()
    {
        base.DataClear();
        if (mNameLabel != null)
        {
            mNameLabel.text = string.Empty;
        }

        if (mLevelLable != null)
        {
            mLevelLable.text = string.Empty;
        }

        if (mIcon != null)
        {
            mIcon.gameObject.SetActive(false);
            mIcon.ClearIcon();
        }
        if (mQualityIcon != null)
        {
            mQualityIcon.ClearIcon();
        }
        if (mJiaHao != null)
        {
            // DataClear shows the plus sign again, undoing the hide that FlushInfo applies to an
            // occupied slot.
            mJiaHao.gameObject.SetActive(true);
        }
    }
}
