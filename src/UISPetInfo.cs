/*
 * Binds one grid item in the weapon selection list to a MagicWeapon, showing its level, icon,
 * quality icon, an equipped marker and a checkbox. Init finds the child widgets once and hooks the
 * checkbox click, and SetMagicWeapon fills them. SetIndex stores the list index that OnTabClicked
 * passes to the owning panel through mClicked. DataClear and Release reset the item for reuse or
 * teardown.
 */
using Common;
using FenteDex;
using T3Sheets;
using UnityEngine;



class UISPetInfo : EXUIListItemTest
{
    /// <summary>
    /// Index in the owner's full weapon list, not the grid slot; each checkbox click reports it.
    /// </summary>
    private byte mIndex = 0;

    private MagicWeapon mMagicWeapon = null;

    private UILabel mLabelLevel = null;
    private UISlicedSprite mSlicedEquip = null;
    private SimpleIcon mIcon = null;
    private SimpleIcon mQualityIcon = null;
    private ExUICheckbox mCheckBoxSelect = null;

    /// <summary>
    /// Set by the owning panel, called with mIndex on each click, and dropped by Release.
    /// </summary>
    public ByteDelegate mClicked = null;

    public UISPetInfo()
    { 
    }

    public override void Init( GameObject obj )
    {
        // A null object returns before base.Init, so no widget is bound.
        if (obj == null) {
            return ;
        }

        base.Init( obj );

        this.mLabelLevel = ObjectCommon.GetChildUILabel( obj, "l_num" );
        
        this.mSlicedEquip = ObjectCommon.GetChildUISlicedSprite( obj, "se" );
        if ( this.mSlicedEquip != null ) {
            // The equipped marker and the icon start hidden; FlushPetInfo shows them only when
            // there is something to show.
            this.mSlicedEquip.gameObject.SetActive( false );
        }

        this.mIcon = ObjectCommon.AddChildSimpleIcon( obj, "ss2" );
        if ( this.mIcon != null ) {
            this.mIcon.gameObject.SetActive( false );
        }

        this.mQualityIcon = ObjectCommon.AddChildSimpleIcon( obj, "ss3" );

        this.mCheckBoxSelect = 
            ObjectCommon.GetChildComponent<ExUICheckbox>( obj, "fuxuankuang" );
        if ( this.mCheckBoxSelect != null ) {
            this.mCheckBoxSelect.onClickEvent = OnTabClicked;
            this.mCheckBoxSelect.isChecked = false;
        }
    }

    public override void Release()
    {
        this.mLabelLevel    = null;
        this.mSlicedEquip   = null;
        this.mIcon          = null;
        this.mClicked       = null;

        base.Release();
    }

    /// <summary>
    /// 设置宠物
    /// </summary>
    public void SetMagicWeapon( MagicWeapon mw )
    {
        this.mMagicWeapon = mw;

        FlushPetInfo();
    }

    private void FlushPetInfo()
    {
        if ( this.mMagicWeapon == null ) {
            return ;
        }

        if ( this.mLabelLevel != null ) {
            this.mLabelLevel.text = "Lv." + this.mMagicWeapon.GetLevel().ToString();
        }

        // The marker is shown when the weapon is a formation deputy or the active weapon. It is
        // never hidden here, so DataClear hides it between uses.
        if ( Singleton<FormationManager>.GetInstance().IsDeputyPet( this.mMagicWeapon.GetId() )  || 
                Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId() == this.mMagicWeapon.GetId() ) {
            mSlicedEquip.gameObject.SetActive( true );
        }

        MagicWeaponSheet msheet = this.mMagicWeapon.GetSheet();

        if ( this.mIcon != null && msheet != null ) {
            this.mIcon.gameObject.SetActive( true );
            this.mIcon.SetIcon( msheet.GetAtlas(), msheet.GetSprite() );
        }
        
        if ( this.mQualityIcon != null && msheet != null) {
            Singleton<MagicWeaponManager>.GetInstance().FlushQualityIcon( msheet, this.mQualityIcon );
        }
    }

    /// <summary>
    /// 设置列表下标
    /// </summary>
    /// <param name="index"></param>
    public void SetIndex( byte index )
    {
        this.mIndex = index;
    }

    /// <summary>
    /// 设置选中状态
    /// </summary>
    /// <param name="isSelect"></param>
    public void SetSelectState( bool isSelect )
    {
        if ( this.mCheckBoxSelect == null ) {
            return ;
        }

        // Sets only the checked state; the selection itself lives in the owning panel.
        this.mCheckBoxSelect.isChecked = isSelect;
    }

    private void OnTabClicked()
    {        
        if ( mClicked != null ) {
            mClicked( this.mIndex );
        }
    }

    public override void DataClear()
    {
        // Clears the index, the weapon, the level text and the marker so a reused item shows none
        // of them. The icons keep their last image until the next SetMagicWeapon.
        base.DataClear();

        this.mIndex = 0;
        this.mMagicWeapon = null;

        if ( this.mLabelLevel != null ) {
            this.mLabelLevel.text = string.Empty;
        }
        
        if ( this.mSlicedEquip != null ) {
            this.mSlicedEquip.gameObject.SetActive( false );
        }
    }
}
