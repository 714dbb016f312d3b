/*
 * Lets the player pick one or more magic weapons from a paged list, then acts on the pick
 * according to the select type passed in the show arguments. OnShow parses the type and an integer
 * mData, picks the source list in InitPetList, clears the selection and calls FlushPanel.
 * FlushPanel sets the title and prompt, then refreshes the detail tip, the current page and the
 * cost. Item clicks store list indices in mPetIndexList and refresh the selection marks, cost and
 * tip. OnOkClicked then stores the picked ids and raises an event, raises a type-specific event,
 * or sends a message, and closes the panel.
 */
using Common;
using System;
using System.Collections.Generic;
using FenteDex;
using T3MsgHandle;
using T3StringManager;
using UnityEngine;


class UIPetSelectPanel : GameUIPanelBase
{
    /// <summary>
    /// Number of items per page. FlushPetList and FlushItemSelectState both derive a page's index
    /// range from it; for example, page 2 covers list indices 32 to 47.
    /// </summary>
    const int SHOW_ITEM_NUMBER = 16;

    /// <summary>
    /// Integer from the second show argument. It is sent with the type-specific events, passed as
    /// the first argument of SendSetFormationMember, and used as the maximum number of picks for
    /// resolve and swallow.
    /// </summary>
    int                 mData;
    TSelectPetType      mSelectType;                                                                

    ExUIRichLabel       mTips = null;
    ExUIRichLabel       mPrompt = null;

    List<MagicWeapon>   mMagicWeaponList = null;
    UILabel             mLabelSelectInfo = null;
    UILabel             mLabelPageInfo = null;
    UILabel             mLabelTital = null;
    UILabel             mLabelCostType = null;
    ExUIRichLabel       mLabelCostMoney = null;

    ExUIListViewTest    mUIPetList = null;

    /// <summary>
    /// Selected indices into mMagicWeaponList, not grid slots, kept in click order. The last one
    /// drives the detail tip, and the first one is used by the single-pick paths.
    /// </summary>
    List<int>           mPetIndexList = new List<int>();
    PageInfo            mPageInfo = new PageInfo();

    private void Awake()
    {
        GameObject winObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (winObj == null) {
            return;
        }

        mTips = ObjectCommon.GetChildRichLabel( winObj, "tips" );
        // If the tips or prompt label is missing, Awake stops before any button is bound or the
        // list is found.
        if (mTips == null) {
            return ;
        }

        mPrompt = ObjectCommon.GetChildRichLabel( winObj, "prompt" );
        if (mPrompt == null) {
            return ;
        }
        mPrompt.text = string.Empty;

        ExUIButton btn = ObjectCommon.GetChildExUIButton( winObj, "b1" );
        if ( btn != null ) {
            btn.OnButtonClick = OnOkClicked;
        }
        btn = ObjectCommon.GetChildExUIButton( winObj, "b_close" );
        if ( btn != null ) {
            btn.OnButtonClick = OnQuitClicked;
        }

        btn = ObjectCommon.GetChildExUIButton( winObj, "lv1/bleft" );
        if ( btn != null ) {
            btn.OnButtonClick = OnButtonPrePageClicked;
        }
        btn = ObjectCommon.GetChildExUIButton( winObj, "lv1/bright" );
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonNextPageClicked;
        }
        
        this.mLabelSelectInfo = ObjectCommon.GetChildUILabel( winObj, "lv1/l2" );
        if ( this.mLabelSelectInfo != null ) {
            this.mLabelSelectInfo.text = string.Empty;
        }
        this.mLabelPageInfo = ObjectCommon.GetChildUILabel( winObj, "lv1/l1" );
        if (this.mLabelPageInfo != null)
        {
            this.mLabelPageInfo.text = string.Empty;
        }

        this.mLabelTital = ObjectCommon.GetChildUILabel( winObj, "l1" );
       
        this.mLabelCostType = ObjectCommon.GetChildUILabel( winObj, "l2" );
        if (this.mLabelCostType != null) {
            this.mLabelCostType.gameObject.SetActive( false );
        }

        this.mLabelCostMoney = ObjectCommon.GetChildRichLabel( winObj, "rl1" );
        if ( this.mLabelCostMoney != null ) {
            this.mLabelCostMoney.gameObject.SetActive( false );
        }

        this.mUIPetList = ObjectCommon.GetChildExUIListViewTest( winObj, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list" );
        
    }

    public override void OnShow( object showParam = null )
    {
        // mData is reset here but mSelectType is not, so a missing or unparsable first argument
        // keeps the type from the previous show.
        this.mData           = 0;
        List<string> argList = GameUIManager.instance.GetShowArgs(PanelIdDefine.PPS_PetSelect) as List<string>;
        if ( argList != null && argList.Count > 0 ) {
            // 第一个参数为打开的类型
            // 第二个参数为打开后要做操作的选项，如 GEFlushPetIdLearnSkill
            try {
                // Enum.Parse accepts a member name or a numeric string. If it throws, the second
                // argument is never read and mData stays 0.
                this.mSelectType = ( TSelectPetType )Enum.Parse( typeof( TSelectPetType ),
                                                            argList[0] );
                if ( argList.Count > 1 ) { 
                    this.mData = Convert.ToInt32( argList[1] );
                }
            }
            catch ( Exception err  ) {
                DebugLog.LogException( err.Message );
            }
            GameUIManager.instance.RemoveShowArgs(PanelIdDefine.PPS_PetSelect);
        }

        // Without the prompt label, the list is never loaded or drawn.
        if ( mPrompt == null ) {
            return ;
        }

        if (mSelectType == TSelectPetType.enFormation) {
            mPrompt.text = StringManagerParser.instance().GetStaticStringVal( "SelectVicePet" );
        }
        else if (mSelectType == TSelectPetType.enActive) {
            mPrompt.text = StringManagerParser.instance().GetStaticStringVal( "SelectMainPet" );
        }
        else {
            mPrompt.text = StringManagerParser.instance().GetStaticStringVal( "SelectPet" );    
        }
        

        // The selection is cleared after the new list is chosen, because the old indices would
        // point at different weapons in another list.
        InitPetList();
        if (mPetIndexList != null) {
            mPetIndexList.Clear();
        }
        
        FlushPanel();
    }

    public override void OnRemove()
    {
        mLabelSelectInfo = null;
        if (mUIPetList != null) {
            mUIPetList.Clear();
        }
        this.mUIPetList = null;
        if (mPetIndexList != null) {
            mPetIndexList.Clear();
        }

        this.mPetIndexList = null;
        
    }

    public override void OnClose()
    {
        if (mPrompt == null || mTips == null) {
            return ;
        }

        mPrompt.text = string.Empty;
        mPrompt.gameObject.SetActive( true );

        mTips.text = string.Empty;
    }

    /// <summary>
    /// 初始化法宝列表
    /// </summary>
    private void InitPetList()
    {
        // Each select type takes its own list from MagicWeaponManager. Types without a branch
        // here, such as enLearnSkill or enAdvance, fall through to GetSelectOhterMagicWeaponList.
        if ( mSelectType == TSelectPetType.enFormation ) {
            mMagicWeaponList = Singleton<MagicWeaponManager>.GetInstance().GetSelectDeputyMagicWeaponList();
        }
        else if (mSelectType == TSelectPetType.enActive) {
            mMagicWeaponList = Singleton<MagicWeaponManager>.GetInstance().GetSelectActiveMagicWeaponList();
        }
        else if (mSelectType == TSelectPetType.enSwollowSelect) {
            mMagicWeaponList = Singleton<MagicWeaponManager>.GetInstance().GetSwollowSelectMagicWeaponList();
        }
        else if (mSelectType == TSelectPetType.enResolve) {
            mMagicWeaponList = Singleton<MagicWeaponManager>.GetInstance().GetResolveSelectMagicWeaponList();
        }
        else {
            mMagicWeaponList = Singleton<MagicWeaponManager>.GetInstance().GetSelectOhterMagicWeaponList();
        }
    }

    /// <summary>
    /// 刷新面板
    /// </summary>
    private void FlushPanel()
    {   
        // 标题
        if ( this.mLabelTital != null) {
            String str = string.Empty;
            if (mSelectType ==TSelectPetType.enResolve) {
                str = "TITAL_RESOLVE";
            }
            else {
                str = "TITAL_SELECT";
            }
            mLabelTital.text = StringManagerParser.instance().GetStaticStringVal( str );
        }


        if (mPrompt == null)
        {
            return;
        }


        // The prompt is refilled only when it is empty, for example after OnClose cleared it.
        // OnShow has already set it, so a normal show skips this.
        if (mPrompt.text == string.Empty)
        {
            if (mSelectType == TSelectPetType.enFormation)
            {
                mPrompt.text = StringManagerParser.instance().GetStaticStringVal("SelectVicePet");
            }
            else if (mSelectType == TSelectPetType.enActive)
            {
                mPrompt.text = StringManagerParser.instance().GetStaticStringVal("SelectMainPet");
            }
            else
            {
                mPrompt.text = StringManagerParser.instance().GetStaticStringVal("SelectPet");
            }
        }        

        // 刷新法宝信息
        FlushPetInfo();

        // 刷新下法宝列表
        FlushPetList();

        FlushCostMoney();
    }

    /// <summary>
    /// 刷新法宝列表
    /// </summary>
    private void FlushPetList()
    {
        if ( this.mUIPetList == null ) {
            return ;
        }

        // Old items are cleared before the null check, so a missing list shows an empty grid.
        this.mUIPetList.Clear();

        if ( mMagicWeaponList == null ) { 
            return ;
        }

        int mCount = mMagicWeaponList.Count;
        if ( this.mPageInfo == null ) {
            this.mPageInfo = new PageInfo();
        }

        // Paging is re-initialised from the current list size on every refresh, page turns
        // included.
        this.mPageInfo.Init( mCount, SHOW_ITEM_NUMBER );

        if ( this.mLabelPageInfo != null ) {
            this.mLabelPageInfo.text = this.mPageInfo.GetPageText( string.Empty );
        }

        int pageIndex = this.mPageInfo.GetPageIndex();
        int end = ( pageIndex + 1 ) * SHOW_ITEM_NUMBER;

        // Adds one item for each list entry on the current page. For example, with 20 weapons,
        // page 1 covers indices 16 to 19, which gives four items.
        for ( int index = pageIndex * SHOW_ITEM_NUMBER ; index < mCount && index < end; ++index ) {
            UISPetInfo item = this.mUIPetList.AddElmToList<UISPetInfo>();
            if (item != null)
            {
                item.SetMagicWeapon( mMagicWeaponList[index] );
                // Each item carries its index in the full list as a byte, so clicks report
                // positions in mMagicWeaponList. The cast keeps only the low 8 bits, so index 256
                // would arrive as 0.
                item.SetIndex( (byte)index );
                item.mClicked = OnItemClicked;
            }
        }

        // 刷新选中状态
        FlushItemSelectState();
    }

    /// <summary>
    /// 刷新宠物信息
    /// </summary>
    private void FlushPetInfo() 
    {
        if ( mPetIndexList == null ) {
            return ;
        }

        int mCount = this.mPetIndexList.Count;
        if (  mCount <= 0 ) {
            return ;
        }

        // Shows the tooltip of the most recently selected weapon. With nothing selected, the
        // previous tip text stays.
        int index = this.mPetIndexList[ mCount - 1 ];

        if ( mMagicWeaponList == null ) {
            return ;
        }

        if ( index < 0 || index >= mMagicWeaponList.Count ) {
            return ;
        }

        MagicWeapon mw = mMagicWeaponList[index];
        if ( mw == null ) {
            return ;
        }

        if ( this.mTips == null ) {
            return ;
        }

        mTips.text = mw.GetPetDetailsToolTip();
    }

    /// <summary>
    /// 刷新选中状态
    /// </summary>
    void FlushItemSelectState()
    {
        if ( mMagicWeaponList == null ) {
            return;
        }

        if ( this.mPageInfo == null ) {
            return ;
        }

        int mCount = this.mMagicWeaponList.Count;

       
        int pageIndex = this.mPageInfo.GetPageIndex();
        int end = ( pageIndex + 1 ) * SHOW_ITEM_NUMBER;

        for ( int index = pageIndex * SHOW_ITEM_NUMBER ; index < mCount && index < end; ++index ) {
            bool bSelect = false;

            if ( this.mPetIndexList != null ) {
                if ( this.mPetIndexList.Contains( index ) ) {
                    bSelect = true;
                }
            }
            
            // Converts a list index back to a grid position; for example, index 18 on page 1 is
            // slot 2.
            int slot           = index - pageIndex * SHOW_ITEM_NUMBER;

            if ( this.mUIPetList == null ) {
                return ;
            }

            UISPetInfo item    = this.mUIPetList.GetElmBySlot(slot) as UISPetInfo;
            if ( item == null ) {
                continue ;
            }

            item.SetSelectState( bSelect );
        }

        int selcount = 0;
        if ( mPetIndexList != null ) {
            selcount = mPetIndexList.Count;
        }
        if ( this.mLabelSelectInfo != null ) {
            // 已选择宠物数
            this.mLabelSelectInfo.text = string.Format( "{0}{1}{2}", selcount, "/", mCount );
        }
    }

    /// <summary>
    /// 刷新需求金钱
    /// </summary>
    void FlushCostMoney()
    {
         if ( this.mLabelCostType == null || this.mLabelCostMoney == null ) {
             return ;
         }

        bool bShow = false;

        // The cost labels are shown only for enResolve; every other type hides both.
        if (mSelectType == TSelectPetType.enResolve)
        {
            bShow = true;
            this.mLabelCostMoney.text = getResolvePrice();
        }

        this.mLabelCostType .gameObject.SetActive( bShow );
        this.mLabelCostMoney.gameObject.SetActive( bShow );
    }

    /// <summary>
    /// 获取所需要的分解所需要的仙币
    /// </summary>
    private String getResolvePrice()
    {
        // The sum of the picked pets' resolve costs, as PetResolvePanel charges them.
        int resNum = 0;
        if (mPetIndexList != null && mMagicWeaponList != null)
        {
            int mCount = mPetIndexList.Count;
            for (int i = 0; i < mCount; i++)
            {
                int index = mPetIndexList[i];
                // Out-of-range indices and weapons without a sheet add nothing, so an empty
                // selection gives "0".
                if (index < 0 || index >= mMagicWeaponList.Count)
                {
                    continue;
                }

                MagicWeapon mw = mMagicWeaponList[index];
                if (mw == null || mw.GetSheet() == null)
                {
                    continue;
                }
                resNum += mw.GetSheet().GetResolveCost();
            }
        }

        return resNum.ToString();
    }

    void OnQuitClicked()
    {
        GameUIManager.instance.ShowWindow( PanelIdDefine.PPS_PetSelect,
             false, null, null );
    }

    /// <summary>
    /// 点击确定按钮
    /// </summary>
    void OnOkClicked()
    {
        // OK does nothing until at least one item is selected.
        if ( this.mPetIndexList == null || this.mPetIndexList.Count <= 0 ) { 
            return ;
        }

        
        // 炼妖鼎选择的时候需要直接返回，服务器之前已经把炼妖鼎专用的魔兵ID列表取发过来了。
        if (mSelectType == TSelectPetType.enSwollowSelect || mSelectType == TSelectPetType.enResolve)
        {
            List<ulong> resIds = new List<ulong>();
            resIds = GetSelectPetIds();
            if (TSelectPetType.enResolve == mSelectType)
            {
                // For resolve, GESelectResolvePet is raised before the ids are filtered and
                // stored.
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GESelectResolvePet);

                // Drops each id that also appears in PetResolvePanel.mFoodIds. The i-- after
                // RemoveAt keeps the loop from skipping the element that shifted into position i.
                for (int i = 0; i < resIds.Count; i++)
                {
                    for (int index = 0; index < PetResolvePanel.mFoodIds.Length; index++)
                    {
                        if (resIds[i] == PetResolvePanel.mFoodIds[index])
                        {
                            resIds.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }
            }
            // Both multi-select types then hand the id list to MagicWeaponManager and raise
            // GEMWSwallowSelected.
            Singleton<MagicWeaponManager>.GetInstance().mSelectMWIdList = resIds;
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEMWSwallowSelected);

            OnQuitClicked();
            return;
        }
        
        // Because of ||, OnSendMsgToServer runs only when no jump event matched. If neither
        // handles the type, the panel stays open.
        bool bProcess = OnInterfaceJump() || OnSendMsgToServer();

        if ( !bProcess ) { 
            return ;
        }

        OnQuitClicked();
    }

    /// <summary>
    /// 触发事件以让外部知道被选中的信息
    /// </summary>
    private bool OnInterfaceJump()
    {
        // GEIdCount serves as a no-event marker for the types the switch does not list.
        GameEventID geid = GameEventID.GEIdCount;
        switch ( this.mSelectType ) {
                case TSelectPetType.enLearnSkill:
                    geid = GameEventID.GEFlushPetIdLearnSkill;
                    break;
                case TSelectPetType.enLingWuSkill:
                    geid = GameEventID.GEFlushPetIdLWSkill;
                    break;
                case TSelectPetType.enAdvance:
                    geid = GameEventID.GESelectAdvancePet;
                    break;
                case TSelectPetType.enUpgrade:
                    geid = GameEventID.GESelectUGPet;
                    break;
                default:
                    // 不触发事件
                    break;
        }

        if ( geid == GameEventID.GEIdCount ) {
            return false;
        }

        // Only the first selected weapon's id is sent, with mData as the second parameter.
        ulong petId = GetPetIdByIndex( 0 );

        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent( geid );
        if ( e != null ) {
            e.SetID( geid );
            e.AddParameter( petId );
            e.AddParameter( this.mData );
        }

        return true;
    }

    /// <summary>
    /// 发送消息到服务器
    /// </summary>
    private bool OnSendMsgToServer()
    {
        if ( this.mSelectType == TSelectPetType.enFormation ) {
            ulong petId = GetPetIdByIndex( 0 );

            MsgMagicWeapon.SendSetFormationMember( this.mData, petId );

            return true;
        }
        else if (this.mSelectType == TSelectPetType.enActive)
        {
            ulong petId = GetPetIdByIndex(0);
            
            MsgMagicWeapon.SendActive(petId);
           
            return true;
        }

        return false;
    }

    void OnItemClicked( byte index )
    {
        if ( this.mPrompt == null ) {
            return ;
        }

        // The prompt is hidden once the player clicks an item; OnClose reactivates it.
        if ( this.mPrompt.text != string.Empty ) {
            mPrompt.gameObject.SetActive( false );
        }

        if ( mPetIndexList == null ) {
            mPetIndexList = new List<int>();
        }

        // Resolve and swallow toggle the clicked index, and an add beyond mData drops the oldest
        // picks. For example, with mData 2, clicking a, b, c leaves b and c; with mData 0, each
        // add is removed at once.
        if (mSelectType == TSelectPetType.enResolve || mSelectType == TSelectPetType.enSwollowSelect ) {
            if ( mPetIndexList.Contains( index ) ) {
                mPetIndexList.Remove( index );
            }
            else {
                mPetIndexList.Add( index );

                while ( mPetIndexList.Count > mData ) { 
                    mPetIndexList.RemoveAt( 0 );
                }
            }
        }
        else {
            // Every other type keeps exactly one selection, which replaces any earlier one.
            mPetIndexList.Clear();
            mPetIndexList.Add( index );
        }
        
        FlushItemSelectState();
        FlushCostMoney();
        FlushPetInfo();
    }

    void OnButtonPrePageClicked()
    {
        if ( mPageInfo == null ) {
            return ;
        }

        // A true result from PageUpCheck shows a message in place of moving the page.
        if (mPageInfo.PageUpCheck()) {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage( "CONSIGN_PAGE_HEAD" );
            return ;
        }
        mPageInfo.PageUp();

        FlushPetList();
    }

    void OnButtonNextPageClicked()
    {
        if ( mPageInfo == null ) {
            return ;
        }

        if (mPageInfo.PageDownCheck())
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return ;
        }

        mPageInfo.PageDown();

        FlushPetList();
    }

    /// <summary>
    /// 获取选中的宠物ID
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    ulong GetPetIdByIndex( int index )
    {
        // Returns 0 as the id whenever the lists, the stored index or the weapon is missing.
        if ( mMagicWeaponList == null || mPetIndexList == null ) {
            return 0;
        }

        if ( index < 0 || index > mPetIndexList.Count ) {
            return 0;
        }

        int petIndex = mPetIndexList[index];

        if ( petIndex < 0 || petIndex >= mMagicWeaponList.Count ) { 
            return 0;
        }

        MagicWeapon mw = mMagicWeaponList[petIndex];
        if ( mw == null ) {
            return 0;
        }

        return mw.GetId();
    }

    /// <summary>
    /// 获取选中的魔兵ID
    /// </summary>
    /// <returns></returns>
    List<ulong> GetSelectPetIds()
    {
        // Returns null when either list is missing. Otherwise it returns ids in selection order,
        // skipping out-of-range indices and null weapons.
        if ( mMagicWeaponList == null || mPetIndexList == null ) {
            return null;
        }

        List<ulong>     petIdList = new List<ulong>();

        int mCount = mPetIndexList.Count;
        for ( int i = 0 ; i < mCount ; ++i ) {
            int petIndex = mPetIndexList[i];

            if ( petIndex < 0 || petIndex >= mMagicWeaponList.Count ) {
                continue ;
            }

            MagicWeapon mw = mMagicWeaponList[petIndex];
            if ( mw == null ) {
                continue ;
            }

            petIdList.Add( mw.GetId() );
        }// end for

        return petIdList;
    }
}
