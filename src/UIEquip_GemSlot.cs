/*
 * Drives one equipment row of the gem panel: a tab, an icon label chosen by slot type, and six
 * UIGemSlot children created under TweenObj/it2 to it7. Awake builds the children and gives each
 * this row, the slot type, its index and the current panel. The gemPanel setter later pushes a new
 * panel to them and asks it to flush properties. Each enable resets the tween to its start and
 * begins it after a delay that grows with the slot type, so rows slide in one after another, and
 * tab clicks report the slot type to the panel.
 */
using UnityEngine;
using FenteDex;
using T3Sheets;
using Common;

class UIEquip_GemSlot: MonoBehaviour
{
    /// <summary>
    /// Copied into each child in Awake; later changes through the setter do not reach the children.
    /// </summary>
    protected TGemSlotType mGemSlotType;    //哪件装备的槽
    public TGemSlotType gemSlotType
    {
        get {return mGemSlotType;}
        set { mGemSlotType = value; }
    }
    protected ExUITab mTab;                 // 装备Tab
    protected UIGemPanel mGemPanel;
    public UIGemPanel gemPanel
    {
        set
        {
            // Acts only on a change: updates the children's panel, then calls FlushProperty on the
            // new panel.
            if (mGemPanel != value)
            {
                mGemPanel = value;
                for (byte i = 0; i < 6; ++i )
                {
                    if (mUIGemSlotList[i] != null)
                    {
                        mUIGemSlotList[i].mGemPanel = mGemPanel;
                    }
                }
                mGemPanel.FlushProperty();
            }
        }
    }
    protected ExUIRichLabel mIconLabel;     // 装备Icon
    protected TweenPosition mUITweener;
    /// <summary>
    /// Index i holds the child at TweenObj/it{i+2}; an entry stays null where that child is
    /// missing.
    /// </summary>
    private UIGemSlot[] mUIGemSlotList = new UIGemSlot[6];

    void Awake()
    {
        mTab = ObjectCommon.GetChildExUITab(gameObject, "TweenObj/b1");
        if (mTab != null)
        {
            mTab.OnClickHandler = OnTabClick;
        }
        mUITweener = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, "TweenObj");
        if (mUITweener != null)
        {
            // Keeps the tween object hidden at its start position until OnEnable shows it.
            mUITweener.gameObject.transform.localPosition = mUITweener.from;
            mUITweener.gameObject.SetActive(false);
        }
        mIconLabel = ObjectCommon.GetChildRichLabel(gameObject, "TweenObj/rl1");
        for (byte i = 0; i < 6; ++i)
        {
            string gemSlotPath = string.Format("TweenObj/it{0}", (i + 2));
            GameObject gemSlotObj = ObjectCommon.GetChild(gameObject, gemSlotPath);
            if (gemSlotObj == null)
            {
                continue;
            }
            mUIGemSlotList[i] = gemSlotObj.AddComponent<UIGemSlot>();
            mUIGemSlotList[i].mEquipGemSlot = this;
            mUIGemSlotList[i].mGemSlotType = mGemSlotType;
            mUIGemSlotList[i].mIndex = i;
            mUIGemSlotList[i].mGemPanel = mGemPanel;
            mUIGemSlotList[i].InitGemSlot();
        }
        UpdateTypeIcon();
    }
    void OnEnable()
    {
        if (mUITweener != null)
        {
            mUITweener.gameObject.SetActive(true);
            mUITweener.gameObject.transform.localPosition = mUITweener.from;
            // Stagger: a slot type whose integer value is 4 starts after 0.2 s, and value 0 starts
            // at once.
            float delay = (int)mGemSlotType * 0.05f;
            Invoke("SetUITweenerBegin", delay);
        }
        UpdateTypeIcon();
    }
    private void SetUITweenerBegin()
    {
        if (mUITweener != null)
        {
            UITweener.Begin<TweenPosition>(mUITweener.gameObject, mUITweener.duration);
        }
    }
    void OnDestroy()
    {
        mGemPanel = null;
        mUITweener = null;
        if (mUIGemSlotList != null)
        {
            mUIGemSlotList.Initialize();
            mUIGemSlotList = null;
        }
        if (mTab != null)
        {
            mTab.OnClickHandler = null;
            mTab = null;
        }
    }
    // 获取类型Icon
    private bool SetEquipIconName()
    {
        if (mIconLabel == null)
            return false;
        // The rule sheet and location definition are only checked for presence; the label text
        // comes from GetEquipIcon.
        GemRuleSheet gemRuleSheet = Singleton<SheetManager>.GetInstance().GetGemRuleSheet();
        if (gemRuleSheet == null)
            return false;
        DfnGemLocation dfnGemLocation = gemRuleSheet.GetDfnGemLocation(mGemSlotType);
        if(dfnGemLocation == null)
            return false;

        mIconLabel.text = GetEquipIcon();
        return true;
    }
    private void UpdateTypeIcon()
    {
        if (!SetEquipIconName())
        {
            return;
        }
    }
    private void OnTypeIconComplete(AssetCollectDepEx assetDep)
    {
        if (!SetEquipIconName())
        {
            return;
        }
    }
    public void SetTabPressed(bool pressed)
    {
        if (mTab != null &&
            mTab.pressed != pressed)
        {
            mTab.pressed = pressed;
        }
    }

    private void OnTabClick()
    {
        if (mGemPanel != null)
        {
            // Sends the slot type to the panel as a byte.
            mGemPanel.SetTabClick((byte)(int)mGemSlotType);
        }
    }

    public UIGemSlot GetGemSlot(byte index)
    {
        // Indices 6 and above give null instead of throwing.
        return index < 6 ? mUIGemSlotList[index] : null;
    }
    /// <summary>
    /// Returns rich-text icon markup per slot type. Left and right pairs share one icon, the shield
    /// slot depends on the player role and gives null without a user entity, and unlisted types
    /// give null.
    /// </summary>
    protected string GetEquipIcon()
    {
        UserEntity pUser = Singleton<EntityManager>.GetInstance().GetUserEntity();
        switch (mGemSlotType)
        { 
            case TGemSlotType.GemSlotWeapon:    // 武器
               return "<I=1,100,100>gem_wuqi</I>";
            case TGemSlotType.GemSlotHead:      // 头盔
               return "<I=1,100,100>gem_toukui</I>";
            case TGemSlotType.GemSlotShield:    // 盾牌
               {
                   if (pUser != null)
                   {
                       if (pUser.mPlayerRole == ERole.WuSheng)
                           return "<I=1,100,100>gem_dunpai</I>";
                       else
                           return "<I=1,100,100>gem_huwan</I>";
                   }
                   return null;
               }
            case TGemSlotType.GemSlotNecklace:  // 项链
               return "<I=1,100,100>gem_xianglian</I>";
            case TGemSlotType.GemSlotChest:     // 衣服
               return "<I=1,100,100>gem_yifu</I>";
            case TGemSlotType.GemSlotArms:      // 手套
               return "<I=1,100,100>gem_shoutao</I>";
            case TGemSlotType.GemSlotWristL:
            case TGemSlotType.GemSlotWristR:    // 手镯
               return "<I=1,100,100>gem_shouzhuo</I>";
            case TGemSlotType.GemSlotFingerL:
            case TGemSlotType.GemSlotFingerR:   // 戒指
               return "<I=1,100,100>gem_jiezhi</I>";
            case TGemSlotType.GemSlotLegs:      // 腰带
               return "<I=1,100,100>gem_yaodai</I>";
            case TGemSlotType.GemSlotFeet:      // 鞋子
               return "<I=1,100,100>gem_xuezi</I>";
            default:
                return null;
        }
    }
}
