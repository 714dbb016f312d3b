/*
 * Declares shared enums and two delegate types, with no behaviour of their own; the only logic
 * here is the integer each member receives. A member without an initializer takes the previous
 * member's value plus one, and the first member takes 0. Inserting or reordering a member
 * therefore shifts every implicit value after it. Several enums give two names one value or leave
 * numbers unnamed, as traced below.
 */
namespace Common
{
    public enum TMatchStatus
    {
        enNormalStatus = 0,  //正常状态
        enMatchingStatus,    //匹配中...
        /// <summary>
        /// Unknown takes 2 by counting on from enMatchingStatus.
        /// </summary>
        Unknown
    }

	/// <summary>
	/// Character through JiCheng count from 0 to 20 without any initializer.
	/// </summary>
	public enum Window : int
	{
		Character,
		Bag,
		Mission,
		DaZhao,
		Skill,
		MagicWeapon,
		Consign,
		Friend,
		Help,
		Mall,
		Dungeon,
		Achieve,
		Athetic,
		Daily,
		Activity,
		Zhuling,
		Xilian,
		JianDing,
		FenJie,
		HeCheng,
		JiCheng,
		/// <summary>
		/// SkillBegin at 21 continues straight after JiCheng at 20, and XpSkill names the same 21.
		/// </summary>
		SkillBegin = 21,
		XpSkill = 21,
		Skill0,
		Skill1,
		Skill2,
		Skill3,
		Skill4,
		/// <summary>
		/// Skill0 through Skill4 count on to 22 through 26, so SkillEnd names the same 26 as
		/// Skill4, and SkillBegin..SkillEnd spans six values inclusive.
		/// </summary>
		SkillEnd = 26,
		/// <summary>
		/// Counting resumes after 26, so XianMeng is 27 and the run ends with QuestOther at 50 and
		/// WindowCount at 51.
		/// </summary>
		XianMeng,
		TabRiChang,
		TabCangBao,
		TabDuoRen,
		XiangQian,
		XianYun,
		TabChallenge,
		TabWorldBoss,
		Xiuxian,
		TabFeature,
		WelFare,
		InitiactiveSkill,
		PassiveSkill,
		JueJi,
		DuanZao,
		TabWeekend,
		PetGift,
		Guaji,
		Recharge,
		TabDeputy,
		QuestDaily,
		QuestZhixian,
		QuestXianmeng,
		QuestOther,
		WindowCount,
		/// <summary>
		/// MaxWindowCount is pinned to 63, apart from the counting, so 52 through 62 have no name.
		/// </summary>
		MaxWindowCount = 63
	}

    /// <summary>
    /// Internal, so only its own assembly can use it; TBoss_Count is 3, the number of members
    /// before it.
    /// </summary>
    internal enum TUnionBossType
    {
        TBoss_Normal,
        TBoss_JI,
        TBoss_Hunag,
        TBoss_Count,
    }

    public enum TLoginState
    {
        TLoginState_Normal,
        TLoginState_Deleting,
    }

    public enum TMonsterType
    {
        Herbivore,
        Predator,
        Unkonwn  // 类型未知
    }

	public enum WildType
	{
		Normal,
		HighLevel
	}

    // 求每个说在每个uilayer上边放置的depth
    public enum UILayerLevel
    {
        /// <summary>
        /// Apart from MinsLevel at -2, the levels step by 5 from 0 to 75, for example Level_3 is
        /// 20; Level_0_5 at 5 sits halfway between MinLevel and Level_1.
        /// </summary>
        MinsLevel = -2,
        MinLevel = 0,
        Level_0_5 = 5,
        Level_1 = 10,
        Level_2 = 15,
        Level_3 = 20,
        Level_4 = 25,
        Level_5 = 30,
        Level_6 = 35,
        Level_7 = 40,
        Level_8 = 45,
        Level_9 = 50,
        Level_10 = 55,
        Level_11 = 60,
        MaxLevel = 65,
        MaxLevel_1 = 70,
        MaxLevel_2 = 75,
    }

    public enum UseItemEventType
    {
        Unknown,
        Common,
        UseItem,
        UseDesigner
    }

    public enum TSkillType
    {
        Offensive,
        Curative,
        Respawn,
        FlushMagic,
        Neutral,
        Npc,
        MountPhrase,
        MountWeapon,
        Undefine
    }

    public enum TShortcutOpration
    {
        None,
        Add,
        Delete,
        Move,
        NbShortcut
    }

    public enum TSkillResultType
    {
        Unknown,
        HPDmgFirstNormal,
        HPDmgFirstBound,
        HPDmgFirstBoundAndBreak,
        HPDmgFirstBreak,
        HPDmgSecondNormal,
        HPDmgThirdNormal,
        HPDmgFourthNormal,
        HPHealFirstNormal,
        HPHealSecondNormal,
        HPHealThirdNormal,
        HPHealFourthNormal,
        MPDmgFirstNormal,
        MPDmgFirstBound,
        MPDmgFirstBoundAndBreak,
        MPDmgFirstBreak,
        MPDmgSecondNormal,
        MPDmgThirdNormal,
        MPDmgFourthNormal,
        MPHealFirstNormal,
        MPHealSecondNormal,
        MPHealThirdNormal,
        APDmgFirstNormal,
        APDmgFirstBound,
        APDmgFirstBoundAndBreak,
        APDmgFirstBreak,
        APDmgSecondNormal,
        APDmgThirdNormal,
        APDmgFourthNormal,
        APHealFirstNormal,
        APHealSecondNormal,
        APHealThirdNormal,
        AttackFaildMiss_Char,
        AttackFaildMiss_Creature,
        AttackFaildParry,
        AttackFaildInv,
        AttackFaildInvNoWord,
        AttackFaildPhy,
        AttackFaildMagic,
        PosCoordinateX,
        PosCoordinateY,
        PosCoordinateX2,
        PosCoordinateY2
    }

    public enum TTargetType
    {
        /// <summary>
        /// Counting starts at 1, so Undefine is 5 and the default value 0 matches no member.
        /// </summary>
        Self = 1,
        Target,
        MousePos,
        MouseDir,
        Undefine
    }

    public enum TMoveToWorkType
    {
        Attack,
        PickMaterial,
        Talk,
        PickItem,
        Teleport,
        PickMaterialTemp,
        AutoAttack,
        AutoPickMaterial,
        AutoLook,
        Undefine
    }

    public enum TRespawnType
    {
        PointRespawn,
        PayRespawn,
        GiveUpDungeonRespawn,
        GMRespawn,
        /// <summary>
        /// NB_RespawnType is 4, the count of the four types before it, and UnKnown is pinned to the
        /// same 4, so the value alone cannot tell these two names apart.
        /// </summary>
        NB_RespawnType,
        UnKnown = 4
    }

    public enum VitalzieInvSlot
    {
        /// <summary>
        /// The two members are 100 and 101, so the default 0 matches neither.
        /// </summary>
        CurrentVitalizeItemSlot = 100,
        CurrentLuckyStoneSlot
    }

    public enum TPetSkillType
    {
        MainSkill,
        ViceSkill,
        ThirdSkill,
        ForthSkill,
        /// <summary>
        /// SkillEnd is 4, the count of the four slots before it; MainSkillFlushed is pinned to the
        /// same 4, and the three after it count on to 7.
        /// </summary>
        SkillEnd,
        MainSkillFlushed = 4,
        ViceSkillFlushed,
        ThirdSkillReplace,
        ForthSkillReplace
    }

    public enum TPetOwner
    {
        Mine,
        Borrowed,
        Unknown
    }

    public enum TServerCode : int
    {
        /// <summary>
        /// Only 1 and 20000 are named, so any other integer cast to this type has no member name.
        /// </summary>
        enSuccess = 1,
        enTimeOut = 20000
    }

    public enum TSelectPetType
    {
        enFormation,
        enActive,
        enLearnSkill,
        enLingWuSkill,
        enAdvance,
        enUpgrade,
        enSwollowSelect,
        enResolve,
        Unknown
    }

    public enum TMLSMailStatus
    {
        /// <summary>
        /// Counting starts at 1, giving EDeleting 6 and Unknown 7; 0 is not a member.
        /// </summary>
        ENormal = 1,
        EUnreadNormal,
        EReadall,
        EUnReasHasAcs,
        EReadHasAcs,
        EDeleting,
        Unknown
    }

    public enum TMLSMailType
    {
        /// <summary>
        /// Counting starts at 1, so Unknown is 3.
        /// </summary>
        EPlayer = 1,
        ESystem,
        Unknown
    }

    public enum TWebServerError
    {
        Unknow,
        INVALID_IP
    }

    public enum TMWSkillType
    {
        Main,
        Vice,
        TMWSkillCount
    }

    public enum TMWPotential
    {
        Noraml,
        Elite,
        Legend
    }

    public enum TMagicWeaponState
    {
        CanSwallow,
        CannotAdvance,
        CanAdvance
    }

    public enum TMWSelectMode
    {
        Active,
        View,
        SwollowSelect,
        AdvanceSelect,
        UpGradeSelect
    }

    public enum TMagicWeaponType
    {
        Attack,
        Defence,
        Element,
        Assist,
        Count
    }

    public enum TLevel
    {
        Level1st,
        Level2nd,
        Level3rd,
        Unkown
    }

    public enum TMsgType
    {
        MsgString,
        MsgID
    }

    public enum TPotionShorCutSlot
    {
        /// <summary>
        /// The three slots take 6, 7 and 8.
        /// </summary>
        ShortCutHpSlot = 6,
        ShortCutMpSlot,
        ShortCutHpMpSlot
    }

    public enum TMissionState
    {
        CannotCommit,
        CanCommit,
        Commited
    }

    public enum TMissionEventType
    {
        MissionDone,
        MissionFinish,
        MissionAccept
    }

    public enum TShopType
    {
        /// <summary>
        /// ShopBegin and BlueDiamond are both 0, and the named shops run to Mystery at 6. NewShop
        /// and ShopEnd are pinned to 9, so 7 and 8 have no name, and ShopCount at 10 is one past
        /// ShopEnd.
        /// </summary>
        ShopBegin,
        BlueDiamond = 0,
        RedDiamond,
        Vip,
        TimeLimited,
        Hornor,
        Immortal,
        Mystery,
        NewShop = 9,
        ShopEnd = 9,
        ShopCount = 10
    }

    public enum TLoginDlgType
    {
        ServerDlg,
        QkLoginDlg,
        LoginDlg,
        LogonDlg,
        Max
    }

    public delegate void VoidDelegate();

    public delegate void Uint32Delegate(uint index, uint sheetId);

    public enum TRewardStatus
    {
        Empty,
        HasReward,
        DrewReward,
        None
    }

	public enum TPresentType
	{
		/// <summary>
		/// ChargePresent through UpdateClientPresent count 12 to 17. PVPReward restarts at 20, so
		/// 18 and 19 have no name, and ChargeEach ends at 31.
		/// </summary>
		ChargePresent = 12,
		NewbiewPresent,
		InvitePresent,
		ActivePresent,
		SysPresent,
		UpdateClientPresent,
		PVPReward = 20,
		TitleReward,
		CharmReward,
		CombatReward,
		LevelReward,
		LingQiReward,
		ShiLianReward,
		KillReward,
		ChargeFirst,
		ChargePerDay,
		ChargeSum,
		ChargeEach
	}

	public enum enQuestType
	{
		MISSION_TYPE_ZHENGZHUAN,
		MISSION_TYPE_ZHIXIAN,
		MISSION_TYPE_JUQING,
		MISSION_TYPE_JUNTUAN,
		MISSION_TYPE_DAILY,
		MISSION_TYPE_HUODONG,
		MISSION_TYPE_VIP,
		MISSION_TYPE_ACHIEVE,
		MISSION_TYPE_LOGIN,
		MISSION_TYPE_GROWUP,
		MISSION_TYPE_SERVER_OPEN,
		MISSION_TYPE_PVP_RANK,
		MISSION_TYPE_BATTLE_RANK,
		MISSION_TYPE_UNKNOWN
	}

	public enum enQuestState
	{
		enCannotAcc,
		enCanAcc,
		enCannotCommit,
		enCanCommit
	}

	public enum livenessState
	{
		/// <summary>
		/// Starting at -1 makes CannotCommit 0, which is also the default value, and CanCommit 1.
		/// </summary>
		CannotAcc = -1,
		CannotCommit,
		CanCommit
	}

	public enum enParamType
	{
		enValue,
		enKey
	}

	public enum TabType
	{
		Unkonw,
		Announcement,
		UpdateContent,
		Help,
		Vip
	}

	public enum enQuestOpType
	{
		enInit,
		enAdd,
		enRemove,
		enChange
	}

	public enum enMailChangeType
	{
		enChInit,
		enChAdd,
		enChChange,
		enChDelete,
		enChUnknown
	}

	/// <summary>
	/// Internal, so it is visible only inside its own assembly.
	/// </summary>
	internal enum enMailOpType
	{
		enOpRequireInit,
		enOpRead,
		enOpDelete,
		enOpGetAttachMent,
		enOpUnknown
	}

	public enum enMailStatus
	{
		enUnRead,
		enRead
	}

	public enum enAwardState
	{
		enCannotAward,
		enCanAward,
		enAwarded
	}

	public enum TOfficeLvl
	{
		Normal,
		Elite,
		Capital,
		Boss
	}

	public enum TRichesType
	{
		FriendPoint,
		LingQi,
		OfflineFriendPoint,
		TRichesCount
	}
}
