/*
 * Declares two protobuf-net contract enums. Each member's ProtoEnum attribute repeats its name and
 * number, so the attribute and the member must be changed together.
 */
namespace ZentaRix
{
    [ProtoBuf.ProtoContract(Name = @"EDalrotecModuleIndex")]
    public enum EDalrotecModuleIndex
    {

        [ProtoBuf.ProtoEnum(Name = @"MOD_SceneManager", Value = 1)]
        MOD_SceneManager = 1,

        [ProtoBuf.ProtoEnum(Name = @"MOD_PlayerLobby", Value = 2)]
        MOD_PlayerLobby = 2,

        [ProtoBuf.ProtoEnum(Name = @"MOD_ItemManager", Value = 3)]
        MOD_ItemManager = 3,

        [ProtoBuf.ProtoEnum(Name = @"MOD_QuestManager", Value = 4)]
        MOD_QuestManager = 4,

        [ProtoBuf.ProtoEnum(Name = @"MOD_SkillManager", Value = 5)]
        MOD_SkillManager = 5,

        [ProtoBuf.ProtoEnum(Name = @"MOD_PetManager", Value = 6)]
        MOD_PetManager = 6,

        [ProtoBuf.ProtoEnum(Name = @"MOD_BattlefieldManager", Value = 7)]
        MOD_BattlefieldManager = 7,

        [ProtoBuf.ProtoEnum(Name = @"MOD_VipManager", Value = 8)]
        MOD_VipManager = 8,

        [ProtoBuf.ProtoEnum(Name = @"MOD_ShopManager", Value = 9)]
        MOD_ShopManager = 9,

        [ProtoBuf.ProtoEnum(Name = @"MOD_JobManager", Value = 10)]
        MOD_JobManager = 10,

        [ProtoBuf.ProtoEnum(Name = @"MOD_GemManager", Value = 11)]
        MOD_GemManager = 11,

        [ProtoBuf.ProtoEnum(Name = @"MOD_DungeonManager", Value = 12)]
        MOD_DungeonManager = 12,

        [ProtoBuf.ProtoEnum(Name = @"MOD_MailManager", Value = 13)]
        MOD_MailManager = 13,

        [ProtoBuf.ProtoEnum(Name = @"MOD_EventManager", Value = 14)]
        MOD_EventManager = 14,

        /// <summary>
        /// Value 15 is skipped: EventManager is 14 and PositionManager is 16.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MOD_PositionManager", Value = 16)]
        MOD_PositionManager = 16,

        [ProtoBuf.ProtoEnum(Name = @"MOD_CommonManager", Value = 17)]
        MOD_CommonManager = 17,

        /// <summary>
        /// 16384 is 2^14, far above the other module numbers.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MOD_DimensionExampler", Value = 16384)]
        MOD_DimensionExampler = 16384
    }

    /// <summary>
    /// Tags are distinct powers of two, so each one occupies its own bit. HotSale and Recommend
    /// together give 6, which matches no single member.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"PBEGoodsSaleTag")]
    public enum PBEGoodsSaleTag
    {

        [ProtoBuf.ProtoEnum(Name = @"GST_New", Value = 1)]
        GST_New = 1,

        [ProtoBuf.ProtoEnum(Name = @"GST_HotSale", Value = 2)]
        GST_HotSale = 2,

        [ProtoBuf.ProtoEnum(Name = @"GST_Recommend", Value = 4)]
        GST_Recommend = 4,

        [ProtoBuf.ProtoEnum(Name = @"GST_Promotion", Value = 8)]
        GST_Promotion = 8
    }

}
