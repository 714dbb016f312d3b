/*
 * Draws one row of an equipment selection list from a single inventory slot. Init finds the row's
 * child widgets by name, hides the ones the row does not use, and hooks the tab click and the
 * GESelectHonourEquip event. FillInfo stores the slot and runs the Flush methods, and each of them
 * reads the stored slot to fill one part of the row: name, icon, level, role, gem property or
 * enhancement badge. Level and role labels turn red when the local player entity does not meet the
 * item's requirement. Clicking the tab raises GEClickHonorEquipment with the slot as its
 * parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;
using T3StringManager;

//物品列表单个元素的显示
public class EquipmentItem : EXUIListItemTest
{
    private static string mStaticShtBatScore = null;
    /// <summary>
    /// Loaded from the string table the first time any row runs FlushRole, then shared by every row
    /// because the field is static.
    /// </summary>
    private static string mNoLimit = null;
	
    // 正副框组件
    private ExUICheckbox mCheckBox = null;
    private ExUIButton mButton = null;
    private UILabel mLabelName = null;
    private UILabel mLabelBatScore = null;
    /// <summary>
    /// The "$l2" and "$l3" caption labels are recoloured together with their value labels, so a
    /// failed requirement shows its caption and its value in red.
    /// </summary>
    private UILabel mLabelStaLevel = null;
    private UILabel mLabelLevel = null;
	private UILabel mLabelStaRole = null;
    private UILabel mLabelRole = null;
	
	private UILabel mLabelProperty = null;
	
    private ExUIRichLabel mPrice = null;
    private ExUITab mTab = null;
    private SimpleIcon mIcon = null;
    private SimpleIcon mClassIcon = null;
    private GameItemSlot mGameItem = null;
    private GameObject mSeFlag = null;
    private UILabel mLabelQhLevel = null;
    private static string mStyUpScore = "↑{0}";
    private static string mStyDownScore = "↓{0}";
    private static string mStyEquipScore = "{0}";
    
	/// <summary>
	/// A null root leaves the row uninitialised, with base.Init not called and every widget field
	/// still null; every Flush method then returns early.
	/// </summary>
	public override void Init(GameObject obj)
	{
		if(obj == null)
		{
			return;
		}
		base.Init(obj);
		
        mObj = obj;
		
        GameObject temp = null;
        
        // The checkbox starts unchecked, whatever state the prefab was saved in.
        mCheckBox = ObjectCommon.GetChildComponent<ExUICheckbox>(mObj, "Background");
        if (mCheckBox != null)
        {
            mCheckBox.isChecked = false;
            mCheckBox.onClickEvent = OnCheckBoxClick;
        }

        // The "b2" button is found only so it can be hidden.
        mButton = ObjectCommon.GetChildExUIButton(mObj, "b2");
        if (mButton != null)
        {
            mButton.gameObject.SetActive(false);
        }

        // Clicks are taken through UIEventListener on the tab's GameObject, not through a button
        // callback.
        mTab = ObjectCommon.GetChildExUITab(mObj, "b1");
        if (mTab != null)
        {
            UIEventListener eventListener = UIEventListener.Get(mTab.gameObject);
            if (eventListener != null)
            {
                eventListener.onClick = OnTabClicked;
            }
        }
		
        mLabelStaLevel=ObjectCommon.GetChildUILabel(mObj, "$l2");
        mLabelStaRole = ObjectCommon.GetChildUILabel(mObj, "$l3");
		
        mLabelName = ObjectCommon.GetChildUILabel(mObj, "l1");
        mLabelLevel = ObjectCommon.GetChildUILabel(mObj, "l2");
        mLabelRole = ObjectCommon.GetChildUILabel(mObj, "l3");
        mLabelBatScore = ObjectCommon.GetChildUILabel(mObj, "l4");
		// The property label starts hidden, but FlushProperty still writes its text.
		mLabelProperty = ObjectCommon.GetChildUILabel(mObj, "l5");
        if(mLabelProperty != null)
        {
            mLabelProperty.gameObject.SetActive(false);
        }	
		
        // 这几个个label貌似没用到，所以都进行了隐藏
		mPrice = ObjectCommon.GetChildRichLabel(mObj, "rl1");
        if (mPrice != null)
        {
            mPrice.gameObject.SetActive(false);
        }		
		
        // The icons, the "se" flag and the "lqh" label all live under "it1". If that child is
        // missing they stay null, and FlushIcon and FlushQh skip them.
        temp = ObjectCommon.GetChild(mObj, "it1", false);

        if (temp != null)
        {
            mIcon = ObjectCommon.AddChildSimpleIcon(temp, "ss3");
            mClassIcon = ObjectCommon.AddChildSimpleIcon(temp, "ss4");
			mSeFlag = ObjectCommon.GetChild(temp, "se", false);
		    mLabelQhLevel = ObjectCommon.GetChildUILabel(temp, "lqh");
        }
		
        // Subscribes this row to GESelectHonourEquip with OnSelectedChanged.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESelectHonourEquip, OnSelectedChanged);	
    }


	/// <summary>
	/// Drops every widget reference and the slot reference before base.Release. After this,
	/// FillInfo writes nothing visible, because each Flush checks its label for null.
	/// </summary>
	public override void  Release()
	{
		mCheckBox = null;
		mButton = null;
		mLabelName = null;
		mLabelBatScore = null;
		mLabelStaLevel = null;
		mLabelLevel = null;
		mLabelStaRole = null;
		mLabelRole = null;
		
		mLabelProperty = null;
		
		mPrice = null;
		mTab = null;
		mIcon = null;
		mClassIcon = null;
		mGameItem = null;
		mSeFlag = null;
		mLabelQhLevel = null;
		
		base.Release();
	}	
	
    /// <summary>
    /// A null slot is ignored, so the row keeps whatever item it showed before.
    /// </summary>
    public void FillInfo(GameItemSlot gameItem)
    {
        if (gameItem == null)
        {
            return;
        }
        mGameItem = gameItem;
        FlushItemInfos();
    }

    /// <summary>
    /// Each Flush reads mGameItem on its own and none depends on another having run, so the order
    /// only decides the call sequence.
    /// </summary>
    private void FlushItemInfos()
    {
        FlushName();
        FlushIcon();
        FlushBattleScore();
        FlushLevel();
        FlushRole();
        FlushProperty();
        FlushBattleScore();
        FlushQh();
    }

    /// <summary>
    /// Without a filled slot the click does nothing, so no event is raised.
    /// </summary>
    private void OnTabClicked(GameObject go)
    {
        if (mGameItem == null)
        {
            return;
        }
		
        // The clicked slot goes along as the event's single parameter.
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClickHonorEquipment);
        if (eve != null)
        {
            eve.AddParameter(mGameItem);
        }
        // HonourEquipmentSelect's quit and OK buttons make this same ShowWindow call on
        // "PES_EquipmentSelect" with false.
        GameUIManager.instance.ShowWindow("PES_EquipmentSelect", false);
    }

    private void OnCheckBoxClick()
    {
    }

    private void OnSelectedChanged(ClientEvent eve)
    {
    }

    /// <summary>
    /// Name text comes from the sheet, gains the "B" string-table suffix for bound items and an
    /// enhancement suffix, and is tinted by item class.
    /// </summary>
    private void FlushName()
    {
        if (mLabelName == null)
        {
            return;
        }
		
        if (mGameItem == null || mGameItem.GetSheet() == null)
        {
            mLabelName.text = string.Empty;
            return;
        }
        string name = string.Empty;
        if (mGameItem.IsBind())
        {
            name = mGameItem.GetSheet().m_Name + StringManagerParser.instance().GetStaticStringVal("B");
        }
        else
        {
            name = mGameItem.GetSheet().m_Name;
        }
        // Example: name "Blade" at enchant level 3 becomes "Blade +3"; at level 0 no suffix is
        // added.
        if (mGameItem.GetEnchantLv() == 0)
        {
            mLabelName.text = name;
        }
        else
        {
            mLabelName.text = string.Format("{0} +{1}", name, mGameItem.GetEnchantLv());
        }
        // The colour is only set when a sheet exists; the empty-name path keeps the previous
        // colour.
        mLabelName.color = ItemCommonConf.GetClassColor(mGameItem.GetSheet().ItemClass);
    }

    /// <summary>
    /// Sets the item picture from the sheet's own atlas and sprite, and the quality frame from the
    /// "icon_ui" atlas.
    /// </summary>
    private void FlushIcon()
    {
        if (mGameItem == null)
        {
            if (mSeFlag != null)
            {
                mSeFlag.SetActive(false);
            }
            return;
        }
        if (mIcon == null || mClassIcon == null || mGameItem == null)
        {
            return;
        }
        ItemSheet sheet = mGameItem.GetSheet();
        if (sheet != null)
        {
            if (mIcon != null)
            {
                mIcon.SetIcon(sheet.m_Atlas, sheet.m_Icon);
            }
            if (mClassIcon != null)
            {
                // The quality frame sprite comes from the sheet, while the atlas name is fixed.
                mClassIcon.SetIcon("icon_ui", sheet.GetItemQualitySprite());
            }
        }
        mSeFlag.SetActive(false);
    }

    private void FlushLevel()
    {
        if (mLabelLevel == null)
        {
            return;
        }
		
        // Both labels are reset to white first, so a row that was red for an earlier item does not
        // stay red.
        mLabelLevel.color = Color.white;
        if (mLabelStaLevel != null)
        {
            mLabelStaLevel.color = Color.white;
        }
		
        if (mGameItem == null || mGameItem.GetSheet() == null)
        {
            mLabelLevel.text = string.Empty;
            return;
        }
		
		//需要等级
        mLabelLevel.text = mGameItem.GetSheet().userMinLevel.ToString();
        // Entity 0 is taken as the local player. If it is not a UserEntity, the level check is
        // skipped and the label stays white.
        UserEntity player = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        // Example: a level 20 player viewing an item with userMinLevel 30 sees "30" in red. At
        // level 30 or above it stays white.
        if (player != null && player.GetLevelValue() < mGameItem.GetSheet().userMinLevel)
        {
            mLabelLevel.color = Color.red;
            if (mLabelStaLevel != null)
            {
                mLabelStaLevel.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Builds the allowed-role text and turns it red when the player's role is not among the
    /// allowed roles.
    /// </summary>
    private void FlushRole()
    {
        if (string.IsNullOrEmpty(mNoLimit))
        {
            mNoLimit = StringManagerParser.instance().GetStaticStringVal("NoLimit");
        }
        if (mLabelRole == null)
        {
            return;
        }
        mLabelRole.color = Color.white;
        if (mLabelStaRole != null)
        {
            mLabelStaRole.color = Color.white;
        }
        if (mGameItem == null || mGameItem.GetSheet() == null)
        {
            mLabelRole.text = string.Empty;
            return;
        }
        if (mLabelRole != null)
        {
            mLabelRole.gameObject.SetActive(true);
        }
        if (mLabelStaRole != null)
        {
            mLabelStaRole.gameObject.SetActive(true);
        }
        UserEntity player = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        // Both labels are made active above on every refresh, so earlier hiding elsewhere does not
        // persist.
        List<ERole> roleList = mGameItem.GetSheet().GetRolReqList();
        if (roleList != null)
        {
            string strRole = string.Empty;
            // Exactly three entries means every role is allowed, so the localised no-limit text
            // replaces the role names.
            if (roleList.Count == 3) //代表没有限制
            {
                strRole = mNoLimit;
            }
            else
            {
                // Example: roles A and B give the localised names of A and B, each followed by a
                // space, including after the last name.
                for (int i = 0; i < roleList.Count; i++)
                {
                    strRole += StringManagerParser.instance().GetStaticStringVal(roleList[i].ToString());
                    strRole += " ";
                }
            }
            mLabelRole.text = strRole;
        }
        else
        {
            // A null role list shows the no-limit text, and the red check below never fires for
            // it.
            mLabelRole.text = mNoLimit;
        }
        // With three roles the label reads no-limit, but it can still turn red if the player's
        // role is not among those three.
        if (player != null && roleList != null && !roleList.Contains(player.mPlayerRole))
        {
            mLabelRole.color = Color.red;
            if (mLabelStaRole != null)
            {
                mLabelStaRole.color = Color.red;
            }
        }
    }

    private void FlushProperty()
    {
        if (mLabelProperty == null)
        {
            return;
        }
        if (mGameItem == null || mGameItem.GetSheet() == null)
        {
            mLabelProperty.text = string.Empty;
            return;
        }
        // Example: a gem type whose property name is "Attack" with gemValue 15 gives "Attack+15".
        string strGem = string.Format("{0}+{1}", GemSlotManager.GetInstance().GetGemPropertyName(mGameItem.GetSheet().gemType), mGameItem.GetSheet().gemValue);
        mLabelProperty.text = strGem;
    }

    private void FlushBattleScore()
    {
    }

    /// <summary>
    /// Shows a "+n" enhancement badge only for equipment-type items with an enchant level above
    /// zero. Every other case hides the badge and clears its text.
    /// </summary>
    private void FlushQh()
    {
        if (mGameItem != null) //如果为空代表未选择gameItem
        {
            bool isEquip = false;
            //是否为装备类型判断
            if (mGameItem.GetSheet() != null)
            {
                // A slot without a sheet counts as not equipment, so the badge is hidden.
                isEquip = ItemTypeSupport.IsEquipment(mGameItem.GetSheet().m_ItemType);
            }
            if (isEquip)
            {
                if (mLabelQhLevel != null)
                {
                    // Example: enchant level 4 shows "+4"; level 0 hides the label.
                    if (mGameItem.GetEnchantLv() > 0)
                    {
                        mLabelQhLevel.gameObject.SetActive(true);
                        mLabelQhLevel.text = string.Format("+{0}", mGameItem.GetEnchantLv().ToString());
                    }
                    else
                    {
                        mLabelQhLevel.gameObject.SetActive(false);
                        mLabelQhLevel.text = string.Empty;
                    }
                }
            }
            else //未装备时，则为名称
            {
                if (mLabelQhLevel != null)
                {
                    mLabelQhLevel.text = string.Empty;
                    mLabelQhLevel.gameObject.SetActive(false);
                }
                if (mLabelQhLevel != null)
                {
                    mLabelQhLevel.text = string.Empty;
                }
            }
        }
        else
        {
            if (mLabelQhLevel != null)
            {
                mLabelQhLevel.gameObject.SetActive(false);
                mLabelQhLevel.text = string.Empty;
            }
        }
    }
}
