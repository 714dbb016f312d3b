/*
 * Holds another player's character info received as a protobuf response and serves its stats, gems
 * and equipment to the PEO_EquipOthers window. It also builds a 3D model of that character for an
 * avatar preview. Serial decodes the message, copies the three visual-property words, rebuilds the
 * equipment list and opens the window. OnCharacterGenerate starts an asynchronous PlayerSpawn; a
 * weapon reported before the model exists is stored and equipped in OnCharacterCreated. That
 * callback parents the model, plays a race-specific standing loop and attaches the model to the
 * window's avatar sprite. ClearCharacter destroys the spawn and the avatar object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using Common;
using ZentaRix;
using ZenraLix;
using T3Sheets;

public class OtherCharManager : FenteDex.Singleton<OtherCharManager> 
{
    //玩家 数据
    private PBMsgCharInfo mPBMsgCharInfo;
    //玩家角色
    protected PlayerSpawn mCharacterSpawn;
    /// <summary>
    /// Replaced by each weapon change. With mWeaponSheet it carries a weapon that arrived before
    /// the model existed.
    /// </summary>
    private ExStaticWeapon mWeapon;
    protected GameObject go;
    private ItemSheet mWeaponSheet;
    public VisualPropertyInfo.UnionVPA VisualPropA = new VisualPropertyInfo.UnionVPA();
    public VisualPropertyInfo.UnionVPB VisualPropB = new VisualPropertyInfo.UnionVPB();
    public VisualPropertyInfo.UnionVPC VisualPropC = new VisualPropertyInfo.UnionVPC();
    public VisualPropertyInfo vpInfo = new VisualPropertyInfo();
    //装备数据
    List<GameItemEx> gameItemList = new List<GameItemEx>();

    /// <summary>
    /// A null response or null char_info returns early and keeps the previous character's data and
    /// equipment. The window opens only after a full decode.
    /// </summary>
    public void Serial(ref ZenraLix.BitMemStream stream)
    {
        PBMsgCharInfoResponse info = stream.ReadPB<PBMsgCharInfoResponse>();

        if (info == null)
        {
            return;
        }
        mPBMsgCharInfo = info.char_info;
        if (mPBMsgCharInfo == null)
        {
            return;
        }
        // Role is later read from the B word, and sex and race from the C word.
        VisualPropA.VProperty64 = mPBMsgCharInfo.char_base.visual_prop.vpa_value;
        VisualPropB.VProperty64 = mPBMsgCharInfo.char_base.visual_prop.vpb_value;
        VisualPropC.VProperty64 = mPBMsgCharInfo.char_base.visual_prop.vpc_value;
        SetEquip();
        GameUIManager.instance.ShowWindow("PEO_EquipOthers", true);
    }

    public ERole GetRole()
    {
        return (ERole)VisualPropB.Role;
    }

    /// <summary>
    /// This getter and the ones below read mPBMsgCharInfo directly, so they must only be called
    /// after Serial has stored a message.
    /// </summary>
    public int GetLevel()
    {
        return mPBMsgCharInfo.char_base.level;
    }

    public ulong GetCharacterId()
    {
        return mPBMsgCharInfo.char_base.char_id;
    }

    public List<int> GetCharacterAttribute()
    {
        return mPBMsgCharInfo.prop_info.character_attribute;
    }
    
    public List<int> GetCharacterScores()
    {
        return mPBMsgCharInfo.prop_info.character_scores;
    }

    public int GetBattleScore()
    {
        return mPBMsgCharInfo.char_base.battle_score;
    }

    public List<int> GetCharacterBattlePro()
    {
        return mPBMsgCharInfo.prop_info.character_battle_pro;
    }

    public List<int> GetCharacterSpecialFroce()
    {
        return mPBMsgCharInfo.prop_info.character_special_froce;
    }

    public List<int> GetCharacterSpecialFend()
    {
        return mPBMsgCharInfo.prop_info.character_special_fend;
    }    

    /// <summary>
    /// Linear search that returns the first non-null entry matching both type and index. It returns
    /// null when gem_info is missing or nothing matches.
    /// </summary>
    public PBGemState GetGem(uint type, uint index)
    {
        if (mPBMsgCharInfo.gem_info == null)
        {
            return null;
        }
        for (int i = 0; i < mPBMsgCharInfo.gem_info.Count; i++)
        {
            PBGemState one = mPBMsgCharInfo.gem_info[i];
            if (one == null)
            {
                continue;
            }
            if (type == one.gem_type && index == one.gem_index)
            {
                return one;
            }
        }

        return null;
    }

    /// <summary>
    /// Maps a gem slot to the item types that fit it and returns the first matching item in list
    /// order. For example, the shield slot takes a shield or a cuff, and the legs slot takes a
    /// belt. Slot types not listed return null.
    /// </summary>
    public GameItemEx GetEquip(TGemSlotType equipSlotType)
    {
        if (gameItemList == null)
        {
            return null;
        }
        for (int i = 0; i < gameItemList.Count; i++)
        {
            TItemType eiqoutSlotType = gameItemList[i].GetItemSheet().m_ItemType;

            switch (equipSlotType)
            {
                case TGemSlotType.GemSlotWeapon:
                    if (eiqoutSlotType == TItemType.Sword || eiqoutSlotType == TItemType.Bow || eiqoutSlotType == TItemType.Staff || eiqoutSlotType == TItemType.Pestle)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotHead:
                    if (eiqoutSlotType == TItemType.LtHel || eiqoutSlotType == TItemType.MiHel || eiqoutSlotType == TItemType.HeHel)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotShield:
                    if (eiqoutSlotType == TItemType.Shield)
                    {
                        return gameItemList[i];
                    }
                    else if (eiqoutSlotType == TItemType.Cuff)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotNecklace:
                    if (eiqoutSlotType == TItemType.Necklace)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotChest:
                    if (eiqoutSlotType == TItemType.LtArm || eiqoutSlotType == TItemType.MiArm || eiqoutSlotType == TItemType.HeArm)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotArms:
                    if (eiqoutSlotType == TItemType.Glove)
                    {
                        return gameItemList[i];
                    }
                    break;
                // Left and right wrist both match any bracelet, so both return the same first
                // bracelet in the list; the finger slots behave the same with rings.
                case TGemSlotType.GemSlotWristL:
                case TGemSlotType.GemSlotWristR:
                    if (eiqoutSlotType == TItemType.Bracelet)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotFingerL:
                case TGemSlotType.GemSlotFingerR:
                    if (eiqoutSlotType == TItemType.Ring)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotLegs:
                    if (eiqoutSlotType == TItemType.Belt)
                    {
                        return gameItemList[i];
                    }
                    break;
                case TGemSlotType.GemSlotFeet:
                    if (eiqoutSlotType == TItemType.Boots)
                    {
                        return gameItemList[i];
                    }
                    break;
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds gameItemList from the message's item list and skips null entries. If item_list is
    /// null it returns without clearing, so the old list stays.
    /// </summary>
    public void SetEquip()
    {
        if (mPBMsgCharInfo.item_list == null)
        {
            return;
        }
        if (gameItemList == null)
        {
            gameItemList = new List<GameItemEx>();
        }
        else
        {
            gameItemList.Clear();
        }
        for (int i = 0; i < mPBMsgCharInfo.item_list.Count; i++)
        {
            if (mPBMsgCharInfo.item_list[i] == null)
            {
                continue;
            }
            GameItemEx one = new GameItemEx();
            one.LoadFromPB(mPBMsgCharInfo.item_list[i]);
            gameItemList.Add(one);
        }
    }

    public List<PBMsgItem> GetEquipList()
    {
        return mPBMsgCharInfo.item_list;
    }
    
    /// <summary>
    /// Tears down any earlier model and pending weapon first. OnCharacterCreated is registered
    /// before CreateWithConfig so that the load-complete callback is in place. Sex and race for the
    /// spawn come from the C word that Serial stored.
    /// </summary>
    public void OnCharacterGenerate(T3Sheets.CharacterSheet sheet)
    {
        if (mCharacterSpawn != null)
        {
            mCharacterSpawn.Destroy();
            mCharacterSpawn.Reset();
            go = null;
        }
        mWeapon = null;
        mWeaponSheet = null;
        this.mCharacterSpawn = new PlayerSpawn();
        this.mCharacterSpawn.RegisterLoadCompleteEvent(OnCharacterCreated);

        VisualPropertyInfo.UnionVPA vpa = new VisualPropertyInfo.UnionVPA();
        vpa.VProperty64 = 0;
        VisualPropertyInfo.UnionVPC vpc = new VisualPropertyInfo.UnionVPC();
        vpc.VProperty64 = 0;

        // The delegates are set before the VPA and VPC updates so that any callback those updates
        // raise reaches this class.
        vpInfo.OnChangeEquipmentInfo = ChangeEquipInfo;
        vpInfo.OnChangeWeaponInfo = ChangeWeaponInfo;
        vpInfo.OnUpdateShowInfo = UpdateShowInfo;
        vpInfo.UpdateVPA(VisualPropA, vpa);
        vpInfo.UpdateVPC(VisualPropC, vpc, true);
        mCharacterSpawn.CreateWithConfig((ESex)(int)VisualPropC.Sex, (ERace)(int)VisualPropC.Race, vpInfo, FenteDex.EntityType.Player, true);
    }

    private void UpdateShowInfo()
    { 
        
    }

    private void ChangeEquipInfo(string  partName, string modelName, string[] colorName)
    {

    }

    /// <summary>
    /// A new ExStaticWeapon is made each time. Before the model exists only the sheet is kept for
    /// OnCharacterCreated to equip; afterwards the weapon is equipped on the model at once.
    /// </summary>
    private void ChangeWeaponInfo(ItemSheet itemSheet, ItemSheet.S_StaticFX fx)
    {
        mWeapon = new ExStaticWeapon();

        if (go == null)
        {
            mWeaponSheet = itemSheet;
            return;
        }
        mWeapon.EquipInstance(itemSheet, go.transform, true);
    }

    /// <summary>
    /// Runs when the spawn finishes loading. Any exception is caught and logged as a warning,
    /// leaving later steps undone.
    /// </summary>
    private void OnCharacterCreated()
    {
        try
        {
            if (mCharacterSpawn == null)
            {
                return;
            }
            // Unregistering first keeps a later load on the same spawn from calling this again.
            this.mCharacterSpawn.UnRegisterLoadCompleteEvent(OnCharacterCreated);

            go = mCharacterSpawn.Generate();
            if (go == null)
            {
                return;
            }
            // The model is placed under the character spawn manager's root object.
            go.transform.parent = CharacterSpawnManager.GetInstance().getmRoot().transform;
            CAnimationSheet animation = CharacterEntity.GetAnimationSheet((ERole)(int)VisualPropB.Role, (ESex)(int)VisualPropC.Sex);
            if (animation != null)
            {
                CAnimationNameSheet animationSheet = animation.GetAnimation(MBEHAV.EMode.NORMAL, TAnimStateStateId.Stand);
                // The sheet's standing animation gets its speed set, and then a race-specific
                // stand clip plays on loop.
                if (animationSheet != null && go.animation[animationSheet.AnimaitonName] != null)
                {
                    go.animation[animationSheet.AnimaitonName].speed = animationSheet.AnimationSpeed;
                    switch ((ERace)(int)VisualPropC.Race)
                    {
                        case ERace.Human:
                            {
                                if (go.animation != null)
                                {
                                    go.animation.Play("stand_R");
                                    go.animation.wrapMode = WrapMode.Loop;
                                }
                            }
                            break;
                        case ERace.Immortal:
                            {
                                if (go.animation != null)
                                {
                                    go.animation.Play("stand_X");
                                    go.animation.wrapMode = WrapMode.Loop;
                                }
                            }
                            break;
                        case ERace.Ogre:
                            {
                                if (go.animation != null)
                                {
                                    go.animation.Play("stand_Y");
                                    go.animation.wrapMode = WrapMode.Loop;
                                }
                            }
                            break;

                        case ERace.Fyros:
                            {
                                if (go.animation != null)
                                {
                                    go.animation.Play("stand_F");
                                    go.animation.wrapMode = WrapMode.Loop;
                                }
                            }
                            break;
                        default:
                            {
                                // An unlisted race returns here, which skips the pending weapon
                                // and the avatar preview below.
                                return;
                            }
                    }
                }
            }

            // mWeaponSheet is set only when ChangeWeaponInfo ran before the model existed, so here
            // that weapon is equipped on the model.
            if (mWeapon != null && mWeaponSheet != null)
            {
                mWeapon.EquipInstance(mWeaponSheet, go.transform, true);
            }


            //给头像添加模型
            AvatarManager.GetInstance().InitAvatar(go, LayerMask.NameToLayer("User"), false);
            
            // Each lookup on the window's path returns silently when missing, leaving the model
            // without a preview sprite.
            GameUIPanelBase maxRep = GameUIManager.instance.GetWindow("PEO_EquipOthers");
			if (null == maxRep || null == maxRep.gameObject) {
				return;
			}
			GameObject shareObj = ObjectCommon.GetChild (maxRep.gameObject, "Anchor/Window", false);
			if (null == shareObj) {
				return;
			}
			
			UISlicedSprite AvatarImage = ObjectCommon.AddChildComponent<UISlicedSprite> (shareObj, "lv1/equip/Renwuguadian");
			if (null == AvatarImage) {
				return;
			}
			
            //调用头像的方法，将模型展示在精灵上。
			AvatarManager.GetInstance().AddUserAvatarSprite(AvatarImage, "playerAvatar", true);
            AvatarManager.GetInstance().CreateUserAvatarPreview(AvatarImage);

        }
        catch (Exception ex)
        {
			Debug.LogWarning("OtherCharManager Created Exception: " + ex.ToString());
        }
    }

    /// <summary>
    /// Setting mCharacterSpawn to null means the next OnCharacterGenerate skips its own teardown.
    /// </summary>
    public void ClearCharacter()
    {
        if (mCharacterSpawn != null)
        {
            mCharacterSpawn.Destroy();
            mCharacterSpawn.Reset();
            mCharacterSpawn = null;
        }
        AvatarManager.GetInstance().RemoveGameObject();
    }
}
