/*
 * Holds shared value types for the game client: overlay structs that pack several small numbers
 * into one 64-bit word, and many enums for input events, entity properties, behaviours, equipment
 * slots, inventories and server result codes. The structs use explicit field offsets, so a value
 * written through one field can be read back through another without shifting or masking. Many
 * enums end with a count or sentinel member, or mark ranges with BEGIN/END aliases. Code that
 * loops over them or range-checks them depends on member order and numbering. There are no methods
 * here; the file only fixes memory layouts and numeric values.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace FenteDex
{
/// <summary>
/// BarsValue and the two Int32 fields share the same eight bytes: ValueMax covers bytes 0–3 and
/// ValueCurrent covers bytes 4–7. On a little-endian machine, ValueMax = 100 and ValueCurrent = 40
/// read back as BarsValue = 40 × 2^32 + 100 = 171798691940, so a whole bar can be copied or
/// compared as one Int64.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct UnionBars
{
    [FieldOffset(0)]
    public System.Int64 BarsValue;
    [FieldOffset(0)]
    public System.Int32 ValueMax;
    [FieldOffset(4)]
    public System.Int32 ValueCurrent;
};	// 1
/// <summary>
/// Four Int16 slots overlay one Int64 at two-byte steps, so FXValue carries all four at once. On
/// little-endian hardware FX1 is the lowest 16 bits and FX4 the highest. Writing FX1 = -1 sets only
/// the low 16 bits and leaves FX2 to FX4 unchanged.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct UnionBuffFX
{
    [FieldOffset(0)]
    public System.Int64 FXValue;
    [FieldOffset(0)]
    public System.Int16 FX1;
    [FieldOffset(2)]
    public System.Int16 FX2;
    [FieldOffset(4)]
    public System.Int16 FX3;
    [FieldOffset(6)]
    public System.Int16 FX4;
};	// 2

/// <summary>
/// Pos1 and Pos2 take bytes 0–3 of MpValue and CreateTime takes bytes 4–7. On a little-endian
/// machine, Pos1 = 10, Pos2 = 20 and CreateTime = 0 give MpValue = 20 × 65536 + 10 = 1310730. Each
/// position holds only 0 to 65535.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct UnionMousePos
{
    [FieldOffset(0)]
	public System.UInt64	MpValue;
    [FieldOffset(0)]
	public System.UInt16	Pos1;
    [FieldOffset(2)]
	public System.UInt16	Pos2;
    [FieldOffset(4)]
	public System.UInt32	CreateTime;
};	// 3

/// <summary>
/// Members take consecutive values from 0, so Zero through Nine equal the digits 0–9. Undefine, the
/// last member, is 29, which is also the number of members before it. Inserting a member anywhere
/// renumbers every member after it.
/// </summary>
public enum ECustomEvent
{
    Zero = 0,
    One,
    Two,
    Three,
    Four,
    Five,
    Six,
    Seven,
    Eight,
    Nine,
    UniqueZero,
    UniqueOne,
    UniqueTwo,
    UniqueThree,
    MoveUp,
    MoveDown,
    MoveLeft,
    MoveRight,
    SpeedUp,
    SpeedDown,
    Escape,
    LogShow,
    PackShow,
    RideMount,
    ShowEntity,	//直接显示实体
    PickItem,	//拣选道具
    TabKey,
    TestKey,
    XPKey,
    Undefine,
};

public enum MouseCodeEnum
{
    None = 0,
    ScrollWheel,
    X,
    Y,
};

public struct SCustom
{
    public System.Int16 Key;
    public System.Int16 Ctrl;
    public System.Int16 Alt;
    public System.Int16 Shift;
};

public enum CtlCode
{
    Undefine = 0,
    LoginGame = 1,
    UpdateSrvList = 2,	// 刷新服务器列表
};

public enum NPCType
{
    Unkown = 0,
    FuncNpc,
    Monster,
    Pet,
};

/// <summary>
/// NB_MoneyType is 4, the number of money kinds listed above it.
/// </summary>
public enum T3MoneyType
{
    BOUND_MONEY = 0,
    UNBOUND_MONEY,
    BOUND_YUANBAO,
    UNBOUND_YUANBAO,
    NB_MoneyType,
};

/// <summary>
/// Values run from isSelectable = 0 to freeProperty64 = 63, exactly the bit positions of a 64-bit
/// word, and Unkonwn is 64, just past them. The digits in the freeProperty names are one more than
/// their values: freeProperty16 is 15 and freeProperty32 is 31. Adding a member before Unkonwn
/// pushes the last real member to 64, outside a 64-bit word.
/// </summary>
public enum TProperty
{
    isSelectable = 0,        //是否可以选择 */
    isGivable,         //交任务 */
    isTalkableTo,        //是否可以培第 */
    isUsable,        //是否可以使用 */
    isChargeable,        //是否可以被充能 */
    isLookableAt,        //是 否可以观看*/
    isAttackable,        //是否可以攻击*/
    isCurativable,       //是否可以治疗*/
    isInvitable,           //是否可以加入组队*/
    isHarvestable,       //是否可以采集*/
    canExchangeItem,     //1 能够交易*/
    isMountable,     //1 能够上马*/
    isLootable,      //1 能够拾东西*/
    isAfk,       //1 回话交给新的startplaypause*/
    isInvulnerable,  //1 角色无敌*/
    freeProperty16,      //中文：玩家 状态 英文：white shining,is task--meet 
    freeProperty17,      //中文：NPC状态 英文：task givable/transmitable
    freeProperty18,      //中文：角色位置玩家红框 英文：customize indicator,in task
    freeProperty19,      //中文：对手红色目标框 英文：can access,is task-meet
    freeProperty20,      //中文：对手黄色目标框 英文：can access,is task-meet
    freeProperty21,      //中文：对手紫色目标框 英文：can access,is task-meet
    freeProperty22,      //中文：支队成员 英文：betrothal
    freeProperty23,      //中文：对手选中时的光柱（暂无功能）光属性 英文：=additive effect
    freeProperty24,      //中文：向传送门传送 英文：Status light yellow
    freeProperty25,      //中文：禁锢术 英文：Status light
    freeProperty26,      //中文：可培第 英文：For what character can access 是否要显示NPC是否有要传送满城的标记对号
    freeProperty27,      //中文：玩家状态 英文：in the Unite
    freeProperty28,      //中文：NPC任务接受提示 英文：task givablebut can not accept
    freeProperty29,      //中文：可采集 英文：can harvest
    freeProperty30,      //中文：匹配要求 英文：can harvest,not has right ability
    freeProperty31,      //中文：采集失败 英文：can harvest,without reagers
    freeProperty32,      //中文：任务完成，做后续工作 英文：can harvest ,not in right place
    /// <summary>
    /// The status-effect members start here at 32 and run to isInvincibleNoWordState at 59.
    /// </summary>
    isGiddyState,//眩晕状态
    isSleepState,//睡眠状态(伤害完全解除)
    isConfusionState,//混乱状态
    isSlientState,//沉默状态
    isTieState,//束缚状态
    isFastenState,//禁锢状态
    isFoxState,//风暴状态
    isStoneState,//石化状态
    isBlindState,//致盲状态(100%漏闪被闪)
    isPhysicalAvoidState,//物理无效状态
    isMagicAvoidState, //魔法无效状态
    isInvincibleState, //无敌状态 无伤害属性
    isReverseDamageState, //反转伤害状态
    isReflectDamageState,//反射伤害状态
    isTransformationHP,  //逆转回血
    isEnchanceDmgToMonster,//对怪物伤害加强
    isIceState,//(冰霜)
    isPoisonState,//(剧毒)
    isElectricityState,//(雷电)
    isFireState,//(烈火)
    isWindState,//(风)
    isLigthState,//(光)
    isFancyState,//幻想(拜师受到伤害增加30%，拜师技能数值增加30%)
    isWhirlWindStateP1,//青城风暴（无法行动和释放技能）
    isContinued01,//队伍持续效果1（ 小飞机效果）
    isSpawnState,//组队喇叭
    isWhirlWindStateM1,//焚城烈焰（魔法伤害减少）
    isInvincibleNoWordState,//无敌2 不计算伤害状态 显示不同的飘字
    freeProperty61,   //持续反弹伤害
    freeProperty62,  //魔神遗骸
    freeProperty63,  //隐身
    freeProperty64,  //免伤
    Unkonwn,
};

public enum SimpleNpcType
{
    NPC = 0,
    Teleport,
    Monster,
    Collection,
    EnterDgTp,
    LeaveDgTp,
    EnterWildTp,
    Unknown,
};

/// <summary>
/// NbMissionGiverStates is 8 and counts only AwaitingFirstData through ListHasAlreadyDoneMissions.
/// The teleport states after it continue at 9 to 12, and Unkonwn is 13.
/// </summary>
public enum TNPCMissionGiverState
{
    AwaitingFirstData = 0,
    NotAMissionGiver,
    ListHasOutOfReachMissions,
    ListHasAlreadyTakenMissions,
    ListHasAvailableMission,
    AutoHasUnavailableMissions,
    AutoHasAvailableMission,
    ListHasAlreadyDoneMissions,
    NbMissionGiverStates,
    NpcTeleportState,
    EnterDgTpState,
    LeaveDgTpState,
    EnterWildTpState,
    Unkonwn,
};

public enum LoadLevelType
{
    EmptyLevel = 0,
    NewLevel,
};

internal enum CShilianRushResultCode
{
    IsInRush = 0,
    InInRushDungeon,
    BagNotEnough,
    RushBegin,
    RushEnd,
    ClearTimeFailed,
    ClaerTimeOk,
    OnerLayerOver,
    MoneyNotEnough,
};

internal enum ShilianRushStatu
{
    IsInRush = 0,
    IsFree,
};

internal struct ShilianRewad
{
    public System.String itemName;
    public System.Int32 itemCount;
};

internal struct ShilisnRushDrop
{
    public System.UInt32 sheetId;
    public System.UInt32 count;
};

// 修仙等级
internal enum TXiuxianLevel
{
    /// <summary>
    /// Levels start at 1, so FANREN through JINXIAN are 1–9 and COUNT is 10, one more than the
    /// number of levels. 0, the type's default, names no level.
    /// </summary>
    FANREN = 1,	// 凡人
    XIUSHI,		// 修士
    XIANSHI,	// 仙士
    DIXIAN,		// 地仙
    YOUXIAN,	// 游仙
    SANXIAN,	// 散仙
    TIANXIAN,	// 天仙
    SHANGXIAN,	// 上仙
    JINXIAN,	// 金仙
    COUNT
};

internal struct XiuxianRequestItem
{
    public System.String sheetName;
    public System.Int32 count;
};

/// <summary>
/// Only Success = 1 is named; 0, the default of the type, matches no member.
/// </summary>
public enum RetCode
{
    Success = 1,
};

public delegate void OnStringOk(System.String str);


/// <summary>
/// Invalid = -1 makes User 0, and the rest count upward to Unknown at 10.
/// </summary>
public enum EntityType
{
    Invalid = -1,
    User,
    Player,
    SimpleNpc,
    NPC,	// MonsterType_NPC
    Item,
    Collection,
    FX,
    Weapon,
    Mount,
    Pet,
    Unknown,
}; 

public enum ESlotType
{
    Invalid = 0,
    Server,
    Client,
};

public interface ISampleService
{
    void TestPrime(System.UInt32 msgId, System.String msgInfo, System.UInt32 value);
}

public enum TargetEnum
{
    Height = 0,
    Distance,
    PanX,
    PanY,
    Pivot,
};

public enum IUState
{
    IUState_Normal = 0,
    IUState_Disbanding = 1,
};	// 军团状态

internal struct BattleFunctionItem
{
    public System.String functionName;
    public System.String altas;
    public System.String sprite;
    public System.String eventDetail;
    public System.String description;
};

public enum NiuerAgainStatus
{
    NiuerRunOneMoreTimeCoinNotEnough = 0,
    NiuerRunOneMoreTimeIsInGame,
    NiuerRunOneMoreTimeNotObtainPrize,
    NiuerRunOneMoreTimeSuccess,
};
internal enum NiuerRewardQuality
{
    NiuerRewardQualityBlue = 0,
    NiuerRewardQualityPurple,
    NiuerRewardQualityOrange,
};
public enum NiuerRewardsStatus
{
    ObtainNiuerRewardBagFull = 0,
    ObtainNiuerRewardHadObtain,
    ObtainNiuerRewardNotOpenALL,
    ObtainNiuerRewardNotInGame,
    ObtailNiuerRewardSuccess,
};
/// <summary>
/// MaxIndex is 3, one past Mount, with Unkown taking index 0.
/// </summary>
public enum ChildListIndex
{
    Unkown = 0,
    Weapon = 1,
    Mount = 2,
    MaxIndex = 3,
};

// 根据道具的品质不同，连线显示不同
internal enum LineQuality
{
    /// <summary>
    /// Qualities rise from WHITE = 1 to ORANGE = 5; 0 is not named.
    /// </summary>
    WHITE = 1,
    GRENN = 2,
    BLUE = 3,
    PURPLE = 4,
    ORANGE = 5,
}

internal enum ObtainOfflineExpType
{
    OneTime = 0,
    TwoTime,
    ThreeTime,
};

internal enum XixianIncreProperty
{
    WUGONG = 0,//物攻
    FAGONG,//法攻
    WUFANG,//物防
    FAFANG,	//法防
    WUSHAN,//物伤
    FASHAN,//法伤
    WUMING,//物免
    FAMING,//法免
    HP,//生命
    MOFA,//魔法
    WUCRIT,//物理暴击
    FACRIT,//法术暴击
    PODUN,//破盾
    GEDANG,//格挡
    ELEREGIST,//元素抗性
    PHYBOMBREGIST,//物理暴击抗性
    MAGICBOMBREGIST,//法术暴击抗性
};

// Team related enums
public enum TeamPersonType
{
    Mate = 0,
    Applyer,
    Invalid,
};

public enum TtmOper
{
    enMemberBasicFlush	= 0,	// 刷新基础
    enMemberHPMPFlush,			// 刷新气血
    enMemberPosFlush,			// 刷新位置
    enMemberClear,
    enApplyerBasicFlush,		// 刷新申请者
    enApplyerClear,				// 清除申请
    enTeamFlag,					// 组队标志
    enTeamInvited,				// 队伍邀请
    unknown
};

internal enum T3SysCode
{
    SUCCESS = 0,
    ERR_Load,
    ERR_IpConfig,
    MAX_SYS_CODE
}
} // namespace FenteDex

namespace HITTYPE
{
    public enum THitType
    {
        Failed = 0,
        Hit,
        HitResidual,
        CriticalHit,
        CriticalHitResidual,
        Undefined
    }
}

namespace INVENTORY
{
    /// <summary>
    /// enEnchant jumps to 5, so 3 and 4 are unnamed, and the rest count on to enConsign = 11 and
    /// enInvClientNone = 12. enEquipment and enBag have the same numbers, 1 and 2, as in
    /// TInventory.
    /// </summary>
    public enum TClientInv
    {
        enEquipment = 1,
        enBag = 2,
        enEnchant = 5,
        enVitalize,
        enEvaluate,
        enDesigner,
        enMaterial,
        enDisintergate,
        enConsign,
        enInvClientNone,
    }

    /// <summary>
    /// enInvNone aliases enInvCount at 3, so SkillList continues at 4 and ShortcutList is 5. Among
    /// the named members, only enEquipment and enBag are below enInvCount.
    /// </summary>
    public enum TInventory
    {
        enEquipment = 1,
        enBag,
        enInvCount,
        enInvNone = enInvCount,
        SkillList,
        ShortcutList,
    }
}

namespace MBEHAV
{
    public enum EBehaviour
    {
        UNKNOWN_BEHAVIOUR = 0,

        IDLE,
        STUNNED,
        STUN_END,
        LOOT_INIT,
        LOOT_END,
        PROSPECTING,
        PROSPECTING_END,
        EXTRACTING,
        EXTRACTING_END,
        CARE,
        CARE_END,
        HARVESTING,
        HARVESTING_END,
        FABER,
        FABER_END,
        REPAIR,
        REPAIR_END,
        REFINE,
        REFINE_END,
        TRAINING,
        TRAINING_END,

        /// <summary>
        /// Each group opens with a *_BEGIN member, which takes the next free value, and an alias of
        /// it as the first real member. It closes with a *_END alias of its last member, so
        /// membership is begin &lt;= v &amp;&amp; v &lt;= end. Magic casting is 21–38, end-of-cast
        /// 39–52, combat 53–56, creature attacks 57–58 and positioning 59–63.
        /// </summary>
        MAGIC_CASTING_BEHAVIOUR_BEGIN,
        // 魔法使用
        CAST_OFF = MAGIC_CASTING_BEHAVIOUR_BEGIN,
        CAST_CUR,
        CAST_MIX,
        CAST_ACID,
        CAST_BLIND,
        CAST_COLD,
        CAST_ELEC,
        CAST_FEAR,
        CAST_FIRE,
        CAST_HEALHP,
        CAST_MAD,
        CAST_POISON,
        CAST_ROOT,
        CAST_ROT,
        CAST_SHOCK,
        CAST_SLEEP,
        CAST_SLOW,
        CAST_STUN,
        MAGIC_CASTING_BEHAVIOUR_END = CAST_STUN,

        MAGIC_END_CASTING_BEHAVIOUR_BEGIN,
        // 魔法结束
        CAST_OFF_FAIL = MAGIC_END_CASTING_BEHAVIOUR_BEGIN,
        CAST_OFF_FUMBLE,
        CAST_OFF_SUCCESS,
        CAST_OFF_LINK,
        CAST_CUR_FAIL,
        CAST_CUR_FUMBLE,
        CAST_CUR_SUCCESS,
        CAST_CUR_LINK,
        CAST_MIX_FAIL,
        CAST_MIX_FUMBLE,
        CAST_MIX_SUCCESS,
        CAST_MIX_LINK,

        CAST_FAIL,
        CAST_SUCCESS,
        MAGIC_END_CASTING_BEHAVIOUR_END = CAST_SUCCESS,

        COMBAT_BEHAVIOUR_BEGIN,
        // 战斗表现
        DEFAULT_ATTACK = COMBAT_BEHAVIOUR_BEGIN,
        POWERFUL_ATTACK,
        AREA_ATTACK,
        RANGE_ATTACK,
        COMBAT_BEHAVIOUR_END = RANGE_ATTACK,

        CREATURE_ATTACK_BEGIN,
        // 怪物技能
        CREATURE_ATTACK_0 = CREATURE_ATTACK_BEGIN,
        CREATURE_ATTACK_1,
        CREATURE_ATTACK_END = CREATURE_ATTACK_1,

        POS_BEGIN,
        // 位移表现
        POS_CHARGE = POS_BEGIN,
        POS_TELEPORT,
        POS_PULLPERSON,
        POS_PUSHPERSON,
        POS_TRANSPOSITION,
        POS_END = POS_TRANSPOSITION,

        EMOTE_BEGIN,
        // 表情表现
        EMOTE_0 = EMOTE_BEGIN,

        /// <summary>
        /// EMOTE_END is fixed at 215, which reserves 64–215 for emotes although only EMOTE_0 (64)
        /// is named. This makes NUMBER_OF_BEHAVIOURS 216.
        /// </summary>
        EMOTE_END = 215,
        NUMBER_OF_BEHAVIOURS  /* max number of behaviours. each could have a provided graph slot for animations */
    };	// enum EBehaviour

    public enum EMode
    {
        UNKNOWN_MODE = 0,
        NORMAL,
        COMBAT_FLOAT,
        COMBAT,
        SWIM,
        SIT,
        MOUNT_NORMAL,
        MOUNT_SWIM,
        EAT,
        REST,
        ALERT,
        HUNGRY,
        DEATH,
        SWIM_DEATH,
        SWIMMING,
        NUMBER_OF_MODES
    };

    /// <summary>
    /// Every field sits at offset 0, so Mode, RawParam, Pos and Theta are four readings of the same
    /// first four bytes, and RawModeAndParam covers those bytes plus four more. Writing one field
    /// overwrites the others. On a little-endian machine, Mode = 3 reads as RawParam 3, Pos.X16 3
    /// and Pos.Y16 0, while Theta = 1.0f reads as RawParam 1065353216. Bytes 4–7 can be reached
    /// only through RawModeAndParam.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct TMode
    {
        [FieldOffset(0)]
        public System.UInt64 RawModeAndParam;
        [FieldOffset(0)]
        public System.Int32 Mode;
        [FieldOffset(0)]
        public System.UInt32 RawParam;
        [FieldOffset(0)]
        public TModePosition Pos;
        [FieldOffset(0)]
        public System.Single Theta;

        /// <summary>
        /// Two UInt16 values, four bytes in all, so Pos fits inside the bytes it shares with Mode;
        /// on little-endian hardware X16 is the low half and Y16 the high half.
        /// </summary>
        public struct TModePosition
        {
            public System.UInt16 X16;
            public System.UInt16 Y16;
        }
    };

} // namespace MBEHAV

namespace MAGICFX
{
    public enum TAuraFX
    {
        NoAura = 0,
        Divinity,
        SpeedMove,
        AuraSap,
        AuraSta,
        AuraHp,
        ProtectionMelee,
        ProtectionRange,
        ProtectionMagic,
        WarCry,
        FireWall,
        WaterWall,
        ThornWall,
        LightningWall,
        OtherFireWall,
        TeleportKami,
        TeleportKara
    }

    /// <summary>
    /// Values are not in member order. Root is 14 and Fear is forced to 18; HealHP drops back to
    /// 15, so HealSap and HealSta fill 16 and 17; Stun resumes at 19 and the list runs to Madness
    /// at 23. Moving a member or removing an explicit value renumbers its neighbours.
    /// RangeWeaponFirst starts a separate block at 128, aliased by RangeWeaponGattling, followed by
    /// RangeWeaponMissile at 129 and Unknown at 130.
    /// </summary>
    public enum TMagicFx
    {
        Piercing = 0,
        Blunt,
        Slashing,
        Cold,
        Rot,
        Acid,
        Fire,
        Shockwave,
        Electric,
        Poison,
        Curse,
        Sickness,
        Hatred,
        Mezz,
        Root,
        Fear = 18,
        HealHP = 15,
        HealSap,
        HealSta,
        Stun = 19,
        SlowAttack,
        SlowMove,
        Blind,
        Madness,
        RangeWeaponFirst = 128,
        RangeWeaponGattling = RangeWeaponFirst,
        RangeWeaponMissile,
        Unknown
    }

    /// <summary>
    /// UnknownSpellCastStage equals the count, 4, so it sits just past the last valid stage;
    /// TSpellMode, TSpellType and TRangeWeaponType follow the same pattern.
    /// </summary>
    public enum TSpellCastStage
    {
        CastBegin = 0,
        CastLoop,
        CastEnd,
        CastFail,
        SpellCastStageCount,
        UnknownSpellCastStage = SpellCastStageCount
    }

    public enum TSpellMode
    {
        Bomb = 0,		// 炸弹 
        Chain,
        Spray,			// 喷射
        Parabola,		// 抛物线
        SpellModeCount,
        UnknownSpellMode = SpellModeCount
    }

    public enum TSpellType
    {
        Off = 0,
        Cur,
        Mix,
        SpellTypeCount,
        UnknownSpellType = SpellTypeCount
    }
}

namespace RANGE_WEAPON_TYPE
{
    public enum TRangeWeaponType
    {
        Generic = 0,
        Gatlin,
        Missile,
        RangeWeaponTypeCount,
        Unknown = RangeWeaponTypeCount
    }
}

namespace SLOTTYPE
{
    public enum EVisualSlot
    {
        HIDDEN_SLOT = 0,
        CHEST_SLOT,
        LEGS_SLOT,
        HEAD_SLOT,
        ARMS_SLOT,
        FACE_SLOT,
        HANDS_SLOT,
        FEET_SLOT,
        RIGHT_HAND_SLOT,
        LEFT_HAND_SLOT,
        FASHION_HEADGEAR_SLOT,
        FASHION_RAIMENT_SLOT,
        FASHION_ARM_SLOT,
        FASHION_WING_SLOT,
        NB_SLOT
    }

    /// <summary>
    /// Equipment slots span 0–18 (Headdress to Feet) and fashion slots span 19–22, each range
    /// bounded inclusively by its Begin and End aliases. NBSlotEquipent and Undefined are both 23.
    /// The numbers differ from TSlotType, where Head is 2 rather than 1, so casting one enum to the
    /// other gives a different slot.
    /// </summary>
    public enum TSlotEquipment
    {
        Client_EquipBegin = 0,
        Headdress = Client_EquipBegin,
        Head,
        Face,
        Earl,
        Earr,
        Necklace,
        Chest,
        Arms,
        Wristl,
        Wristr,
        Hands,
        Handl,
        Handr,
        Fingel,
        Fingerr,
        Legs,
        Anklel,
        Ankler,
        Feet,
        ClientEquipEnd = Feet,
        Client_FashionBegin,
        Fashion_Headgear = Client_FashionBegin,
        Fashion_Raiment,
        Fashion_Arm,
        Fashion_Wing,
        Client_FashionEnd = Fashion_Wing,
        NBSlotEquipent,
        Undefined = NBSlotEquipent
    }

    /// <summary>
    /// NB_SLOT_TYPE is 25 and counts UNDEFINED at 0 along with the 24 real slot types.
    /// </summary>
    public enum TSlotType
    {
        UNDEFINED = 0,
        Headdress,
        Head,
        Face,
        Ears,
        Necklace,
        Shoulder,
        Back,
        Chest,
        Arms,
        Wrist,
        Hands,
        Fingers,
        Legs,
        Ankle,
        Feet,
        RIGHT_HAND,
        LEFT_HAND,
        TWO_HANDS,
        RIGHT_HAND_EXCLUSIVE,
        Ammo,
        Fashion_Headgear,
        Fashion_Raiment,
        Fashion_Arm,
        Fashion_Wing,
        NB_SLOT_TYPE
    }
}
