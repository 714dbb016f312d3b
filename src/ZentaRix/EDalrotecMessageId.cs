/*
 * Maps message names to integer ids for protobuf-net, which reads the ProtoContract and ProtoEnum
 * attributes when it serializes the enum. Each member's ProtoEnum Value equals its C# value, so
 * the number on the wire and the enum's integer agree. A member without an initializer takes the
 * previous value plus one, so an explicit value is needed wherever the next id is not one more
 * than the last. Declaration order does not follow numeric order, and two quest ids are shared by
 * a request name and a response name.
 */
namespace ZentaRix
{
	[ProtoBuf.ProtoContract(Name = "EDalrotecMessageId")]
	public enum EDalrotecMessageId
	{
		/// <summary>
		/// These two ids, 1048577 and 1048578, are listed before smaller ids; their place in the
		/// list changes nothing because their values are explicit.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_SceneReady_Request", Value = 1048577)]
		MSG_SceneReady_Request = 1048577,
		[ProtoBuf.ProtoEnum(Name = "MSG_CharPosSubmit_Request", Value = 1048578)]
		MSG_CharPosSubmit_Request = 1048578,
		[ProtoBuf.ProtoEnum(Name = "MSG_Teleport_Inform", Value = 65539)]
		MSG_Teleport_Inform = 65539,
		[ProtoBuf.ProtoEnum(Name = "MSG_SelectChar_Request", Value = 65536)]
		MSG_SelectChar_Request = 65536,
		/// <summary>
		/// Several responses are their request plus 4096: 65536 + 4096 = 69632 here, and StartPlay
		/// 131075/135171 and RandomCharName 131076/135172 follow the same pairing.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_SelectChar_Response", Value = 69632)]
		MSG_SelectChar_Response = 69632,
		[ProtoBuf.ProtoEnum(Name = "MSG_CreateChar_Request", Value = 131073)]
		MSG_CreateChar_Request = 131073,
		[ProtoBuf.ProtoEnum(Name = "MSG_CharSummary_Response", Value = 131074)]
		MSG_CharSummary_Response = 131074,
		[ProtoBuf.ProtoEnum(Name = "MSG_StartPlay_Request", Value = 131075)]
		MSG_StartPlay_Request = 131075,
		[ProtoBuf.ProtoEnum(Name = "MSG_StartPlay_Response", Value = 135171)]
		MSG_StartPlay_Response = 135171,
		[ProtoBuf.ProtoEnum(Name = "MSG_RandomCharName_Request", Value = 131076)]
		MSG_RandomCharName_Request = 131076,
		[ProtoBuf.ProtoEnum(Name = "MSG_RandomCharName_Response", Value = 135172)]
		MSG_RandomCharName_Response = 135172,
		[ProtoBuf.ProtoEnum(Name = "MSG_Item_Request", Value = 196608)]
		MSG_Item_Request = 196608,
		/// <summary>
		/// From here through MSG_CharNameChange_Request no member has an initializer, so the values
		/// count up from 196608 to 196647. Each attribute Value repeats that count, so inserting a
		/// member here would shift every later C# value away from its attribute.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_Item_Response", Value = 196609)]
		MSG_Item_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Inv_Request", Value = 196610)]
		MSG_Inv_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Inv_Response", Value = 196611)]
		MSG_Inv_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Equip_Request", Value = 196612)]
		MSG_Equip_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemAdd_Response", Value = 196613)]
		MSG_ItemAdd_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_UnEquip_Request", Value = 196614)]
		MSG_UnEquip_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemRm_Response", Value = 196615)]
		MSG_ItemRm_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemSell_Request", Value = 196616)]
		MSG_ItemSell_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemMove_Response", Value = 196617)]
		MSG_ItemMove_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemUse_Request", Value = 196618)]
		MSG_ItemUse_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemDis_Response", Value = 196619)]
		MSG_ItemDis_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemDis_Request", Value = 196620)]
		MSG_ItemDis_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_VitaInfo_Response", Value = 196621)]
		MSG_VitaInfo_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_VitaInfo_Request", Value = 196622)]
		MSG_VitaInfo_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Vita_Response", Value = 196623)]
		MSG_Vita_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Vita_Request", Value = 196624)]
		MSG_Vita_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_EchInfo_Response", Value = 196625)]
		MSG_EchInfo_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_EchInfo_Request", Value = 196626)]
		MSG_EchInfo_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Enchant_Response", Value = 196627)]
		MSG_Enchant_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Enchant_Request", Value = 196628)]
		MSG_Enchant_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_EvaInfo_Response", Value = 196629)]
		MSG_EvaInfo_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_EvaInfo_Request", Value = 196630)]
		MSG_EvaInfo_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Evaluate_Response", Value = 196631)]
		MSG_Evaluate_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Evaluate_Request", Value = 196632)]
		MSG_Evaluate_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Slot_Inform", Value = 196633)]
		MSG_Slot_Inform,
		[ProtoBuf.ProtoEnum(Name = "MSG_Money_Inform", Value = 196634)]
		MSG_Money_Inform,
		[ProtoBuf.ProtoEnum(Name = "MSG_Combine_Request", Value = 196635)]
		MSG_Combine_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Combine_Response", Value = 196636)]
		MSG_Combine_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Legacy_Request", Value = 196637)]
		MSG_Legacy_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_Legacy_Response", Value = 196638)]
		MSG_Legacy_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_EchOne_Request", Value = 196639)]
		MSG_EchOne_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_EchOne_Response", Value = 196640)]
		MSG_EchOne_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_MatComb_Request", Value = 196641)]
		MSG_MatComb_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_MatComb_Response", Value = 196642)]
		MSG_MatComb_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_ExtenBag_Request", Value = 196643)]
		MSG_ExtenBag_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_ExtenBag_Response", Value = 196644)]
		MSG_ExtenBag_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_GoldenBagTimes_Response", Value = 196645)]
		MSG_GoldenBagTimes_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_GoldenBagUse_Response", Value = 196646)]
		MSG_GoldenBagUse_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_CharNameChange_Request", Value = 196647)]
		MSG_CharNameChange_Request,
		/// <summary>
		/// 196647 + 4096 = 200743, the same request-plus-4096 pairing as above.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_CharNameChange_Response", Value = 200743)]
		MSG_CharNameChange_Response = 200743,
		/// <summary>
		/// The explicit 196648 is needed, since counting on from 200743 would give 200744.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_ItemUse_Special_Request", Value = 196648)]
		MSG_ItemUse_Special_Request = 196648,
		[ProtoBuf.ProtoEnum(Name = "MSG_GoldenBagTimes_Request", Value = 196649)]
		MSG_GoldenBagTimes_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_CharInfo_Request", Value = 196650)]
		MSG_CharInfo_Request,
		/// <summary>
		/// 196650 + 4096 = 200746; NPCPos_Response then restarts explicitly at 262144, and the
		/// quest requests count on from it.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_CharInfo_Response", Value = 200746)]
		MSG_CharInfo_Response = 200746,
		[ProtoBuf.ProtoEnum(Name = "MSG_NPCPos_Response", Value = 262144)]
		MSG_NPCPos_Response = 262144,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestAccept_Request", Value = 262145)]
		MSG_QuestAccept_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestCommit_Request", Value = 262146)]
		MSG_QuestCommit_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestAbandon_Request", Value = 262147)]
		MSG_QuestAbandon_Request,
		/// <summary>
		/// MSG_QuestAccept_Request already reached 262145 by counting, so this name shares that
		/// integer, and a value of 262145 alone cannot say which of the two was meant.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestCanAcc_Response", Value = 262145)]
		MSG_QuestCanAcc_Response = 262145,
		/// <summary>
		/// Likewise shares 262147 with MSG_QuestAbandon_Request; the members after it count on, so
		/// MSG_Daily_RESPONSE is 262148.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestAccepted_Response", Value = 262147)]
		MSG_QuestAccepted_Response = 262147,
		[ProtoBuf.ProtoEnum(Name = "MSG_Daily_RESPONSE", Value = 262148)]
		MSG_Daily_RESPONSE,
		[ProtoBuf.ProtoEnum(Name = "MSG_DailyCommit_Request", Value = 262149)]
		MSG_DailyCommit_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestOther_Response", Value = 262150)]
		MSG_QuestOther_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestOther_Commit", Value = 262151)]
		MSG_QuestOther_Commit,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestAward_Ruquest", Value = 262152)]
		MSG_QuestAward_Ruquest,
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestVIP_Response", Value = 262153)]
		MSG_QuestVIP_Response,
		/// <summary>
		/// MSG_QuestVIP_Response counts to 262153, and this id jumps explicitly to 262160, so
		/// 262154 to 262159 have no name.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_QuestVIPAward_Request", Value = 262160)]
		MSG_QuestVIPAward_Request = 262160,
		/// <summary>
		/// 805306368 is far from every other group; being explicit, it leaves the ids after it
		/// unaffected.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_ErrCode_Response", Value = 805306368)]
		MSG_ErrCode_Response = 805306368,
		[ProtoBuf.ProtoEnum(Name = "MSG_PetDecompose_Request", Value = 393216)]
		MSG_PetDecompose_Request = 393216,
		/// <summary>
		/// Battle requests count up from 458753, while their responses sit at request + 4096:
		/// Harvest 458753/462849, Match 458755/462851, Deliver 458758/462854, Inspire
		/// 458760/462856. Each request after a response needs its own initializer, since counting
		/// on from 462849 would give 462850.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlHarvest_Request", Value = 458753)]
		MSG_BtlHarvest_Request = 458753,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlHarvestCancel_Request", Value = 458754)]
		MSG_BtlHarvestCancel_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlHarvestStatus_Response", Value = 462849)]
		MSG_BtlHarvestStatus_Response = 462849,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlMatch_Request", Value = 458755)]
		MSG_BtlMatch_Request = 458755,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlMatchCancel_Request", Value = 458756)]
		MSG_BtlMatchCancel_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlMatchStatus_Response", Value = 462851)]
		MSG_BtlMatchStatus_Response = 462851,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlStat_Inform", Value = 458757)]
		MSG_BtlStat_Inform = 458757,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlDeliver_Request", Value = 458758)]
		MSG_BtlDeliver_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlDeliver_Response", Value = 462854)]
		MSG_BtlDeliver_Response = 462854,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlEndStat_Inform", Value = 458759)]
		MSG_BtlEndStat_Inform = 458759,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlInspire_Request", Value = 458760)]
		MSG_BtlInspire_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_BtlInspire_Response", Value = 462856)]
		MSG_BtlInspire_Response = 462856,
		[ProtoBuf.ProtoEnum(Name = "MSG_SinglePvPTimes_Request", Value = 458761)]
		MSG_SinglePvPTimes_Request = 458761,
		/// <summary>
		/// Counts on to 458762, one past its request, rather than following the +4096 pairing.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_SinglePvPTimes_Response", Value = 458762)]
		MSG_SinglePvPTimes_Response,
		/// <summary>
		/// The LoginGift pair is 524288/528384, and the next request is set back explicitly to
		/// 524289.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_LoginGift_Request", Value = 524288)]
		MSG_LoginGift_Request = 524288,
		[ProtoBuf.ProtoEnum(Name = "MSG_LoginGift_Response", Value = 528384)]
		MSG_LoginGift_Response = 528384,
		[ProtoBuf.ProtoEnum(Name = "MSG_GetLoginGift_Request", Value = 524289)]
		MSG_GetLoginGift_Request = 524289,
		/// <summary>
		/// The shop pairs are 589825/593921 and 589826/593922, each value set explicitly.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_ShopList_Request", Value = 589825)]
		MSG_ShopList_Request = 589825,
		[ProtoBuf.ProtoEnum(Name = "MSG_ShopList_Response", Value = 593921)]
		MSG_ShopList_Response = 593921,
		[ProtoBuf.ProtoEnum(Name = "MSG_ShopBuy_Request", Value = 589826)]
		MSG_ShopBuy_Request = 589826,
		[ProtoBuf.ProtoEnum(Name = "MSG_ShopBuy_Response", Value = 593922)]
		MSG_ShopBuy_Response = 593922,
		[ProtoBuf.ProtoEnum(Name = "MSG_ChangeJob_Request", Value = 655361)]
		MSG_ChangeJob_Request = 655361,
		/// <summary>
		/// Counts on to 655362, one past its request; the gem ids likewise count from 720897 to
		/// 720899.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_ChangeJob_Response", Value = 655362)]
		MSG_ChangeJob_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_GemState_Request", Value = 720897)]
		MSG_GemState_Request = 720897,
		[ProtoBuf.ProtoEnum(Name = "MSG_GemState_Response", Value = 720898)]
		MSG_GemState_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_GemCompose_Request", Value = 720899)]
		MSG_GemCompose_Request,
		/// <summary>
		/// The dungeon ids count from 786433 to 786436, and the mail ids restart explicitly at
		/// 851969.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_DungeonRestart_Request", Value = 786433)]
		MSG_DungeonRestart_Request = 786433,
		[ProtoBuf.ProtoEnum(Name = "MSG_DungeonNext_Request", Value = 786434)]
		MSG_DungeonNext_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_DungeonReward_Requrest", Value = 786435)]
		MSG_DungeonReward_Requrest,
		[ProtoBuf.ProtoEnum(Name = "MSG_DungeonState_Response", Value = 786436)]
		MSG_DungeonState_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_MailBox_Response", Value = 851969)]
		MSG_MailBox_Response = 851969,
		[ProtoBuf.ProtoEnum(Name = "MSG_MailBox_Require", Value = 851970)]
		MSG_MailBox_Require,
		/// <summary>
		/// The boss events pair a request with request + 4096: SummonBoss 917505/921601 and
		/// LeagueBoss 917507/921603.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_EventSummonBossStatus_Request", Value = 917505)]
		MSG_EventSummonBossStatus_Request = 917505,
		[ProtoBuf.ProtoEnum(Name = "MSG_EventSummonBossStatus_Response", Value = 921601)]
		MSG_EventSummonBossStatus_Response = 921601,
		[ProtoBuf.ProtoEnum(Name = "MSG_EventSummonBossOpen_Request", Value = 917506)]
		MSG_EventSummonBossOpen_Request = 917506,
		[ProtoBuf.ProtoEnum(Name = "MSG_EventLeagueBossStatus_Request", Value = 917507)]
		MSG_EventLeagueBossStatus_Request,
		[ProtoBuf.ProtoEnum(Name = "MSG_EventLeagueBossStatus_Response", Value = 921603)]
		MSG_EventLeagueBossStatus_Response = 921603,
		[ProtoBuf.ProtoEnum(Name = "MSG_EventLeagueBossOpen_Request", Value = 917508)]
		MSG_EventLeagueBossOpen_Request = 917508,
		[ProtoBuf.ProtoEnum(Name = "MSG_DynamicNotice_Response", Value = 1114113)]
		MSG_DynamicNotice_Response = 1114113,
		[ProtoBuf.ProtoEnum(Name = "MSG_NPCInfo_Response", Value = 1114114)]
		MSG_NPCInfo_Response,
		/// <summary>
		/// Counting on from 1114114 already gives 1114115, so this initializer leaves the value
		/// unchanged.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_Chat_Require", Value = 1114115)]
		MSG_Chat_Require = 1114115,
		[ProtoBuf.ProtoEnum(Name = "MSG_Chat_Response", Value = 1114116)]
		MSG_Chat_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_Chat_Private_Require", Value = 1114117)]
		MSG_Chat_Private_Require,
		/// <summary>
		/// The dimension ids count from 1073741825 to 1073741829, which stays below 2147483647, the
		/// largest value of this int-based enum.
		/// </summary>
		[ProtoBuf.ProtoEnum(Name = "MSG_DimensionTest_Require", Value = 1073741825)]
		MSG_DimensionTest_Require = 1073741825,
		[ProtoBuf.ProtoEnum(Name = "MSG_DimensionTest_Response", Value = 1073741826)]
		MSG_DimensionTest_Response,
		[ProtoBuf.ProtoEnum(Name = "MSG_DimensionCharJoin_Require", Value = 1073741827)]
		MSG_DimensionCharJoin_Require,
		[ProtoBuf.ProtoEnum(Name = "MSG_DimensionCharLeave_Require", Value = 1073741828)]
		MSG_DimensionCharLeave_Require,
		[ProtoBuf.ProtoEnum(Name = "MSG_DimensionChat_Require", Value = 1073741829)]
		MSG_DimensionChat_Require
	}
}
