/*
 * Drives the local player's automatic movement. A request to attack, talk, look, pick or teleport
 * records a goal type, a target position and a range, then asks PathManager for a route.
 * FindPathSuccessedEx receives the waypoints, and MoveToNextPos hands them to the user one at a
 * time. User2TargetRange advances the waypoints and, once the user is within mRange of the goal,
 * runs the recorded action and stops. Goals on another map are kept in the mWalkBtw fields, and
 * each map load resumes them through OnEnterNewMap. OnInit must run first so that mUser and the
 * path callback are bound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleAI.Navigation;
using FenteDex;
using Common;

public class AIController
{
	
	


	/// <summary>
	/// While a cross-map walk is active, OnEnterNewMap takes the next teleport point from here.
	/// </summary>
	public KeyMapPath mKeyMapPath = new KeyMapPath();
	
	private UserEntity mUser;

	/// <summary>
	/// Index into mPathPos of the waypoint being walked to. It is reset to 0 whenever a path is
	/// requested, received or removed.
	/// </summary>
	private int mPathPosIndex;
	private Vector3[] mPathPos;
	/// <summary>
	/// True once the path is used up or removed. SetArrived keeps the air-wall colliders in step
	/// with this flag.
	/// </summary>
	private bool mPathArrived;
	/// <summary>
	/// Set by StartMapsWalk and cleared by Stop or BreakMapsWalk. While it is set, each map load
	/// resumes the walk.
	/// </summary>
	private bool mWalkBetweenMapIng;

	/// <summary>
	/// Private, so only GetInstance creates it, and the event handlers are registered once, on
	/// first access.
	/// </summary>
	private AIController()
	{
		ClientEventManager.instance.AddProcessFunction(GameEventID.GEUIFindPath, new ClientEventManager.VoidDelegate(OnUIFindPath));
		ClientEventManager.instance.AddProcessFunction(GameEventID.GELoadAllObjEnd, new ClientEventManager.VoidDelegate(OnLoadAllObjEnd));
		ClientEventManager.instance.AddProcessFunction(GameEventID.GEENTERDUNGDON, new ClientEventManager.VoidDelegate(OnEnterDungeon));
		ClientEventManager.instance.AddProcessFunction(GameEventID.GEUIGOTOPICKQUEST, new ClientEventManager.VoidDelegate(OnGoToPickQuest));
		ClientEventManager.instance.AddProcessFunction(GameEventID.GEMissionPlaceHolder, new ClientEventManager.VoidDelegate(OnMissionPlaceHolder));
		ClientEventManager.instance.AddProcessFunction(GameEventID.GEUSEITEM, new ClientEventManager.VoidDelegate(OnUseItem));
	}
	
	private static AIController instance = null;
	
	/// <summary>
	/// Lazily creates the single instance on the first call.
	/// </summary>
	public static AIController GetInstance ()
	{
		if(instance == null){
			instance = new AIController();
		}
		return instance;
	}
	
	/// <summary>
	/// Must run before any move call, since most methods dereference mUser.
	/// </summary>
	public void OnInit(UserEntity user)
	{
		mUser = user;
		// From here on, path results from PathManager arrive through FindPathSuccessedEx.
		PathManager.GetInstance().OnFindWay = this.FindPathSuccessedEx;

		// mOgc stays null when the scene has no object with this name.
		GameObject naviAgentObj = GameObject.Find("PathGridWithObsAndHeight");
		mOgc = naviAgentObj == null ? null : naviAgentObj.GetComponent<ObstacleGridComponent>();
	}

	/// <summary>
	/// Stores the new waypoint list, clears arrival (which disables the air walls) and starts
	/// walking at once. With more than one point the walk begins at index 1, skipping the starting
	/// point.
	/// </summary>
	public void FindPathSuccessedEx(Vector3[] pathPos)
	{
		mPathPos = pathPos;
		mPathPosIndex = 0;
		SetArrived(false);
		//纠正一个点
		MoveToNextPos(true);
		mUser.mPlayBlockRun = false;
		
	}

	/// <summary>
	/// Does the same as FindPathSuccessedEx; pathTerrain is not read.
	/// </summary>
	public void FindPathSuccessed(Vector3[] pathPos, IPathTerrain pathTerrain)
	{
		mPathPos = pathPos;
		mPathPosIndex = 0;
		SetArrived(false);
		//纠正一个点
		MoveToNextPos(true);
		mUser.mPlayBlockRun = false;
	}
	
	#region 地图之间跳转的实现
	public void StartMapsWalk()
	{
		mWalkBetweenMapIng = true;
		OnEnterNewMap ();
	}
	
	/// <summary>
	/// 开始向下一个点行走
	/// </summary>
	public void OnEnterNewMap()
	{
		// Does nothing unless StartMapsWalk set the cross-map flag. On the target map the walk
		// ends in MoveToTalk; elsewhere it heads for the next teleport, and a null TpInfo leaves
		// the user idle.
		if (mWalkBetweenMapIng) {
			//target:point or target:tp or target:background
			if(mWalkBtwMapId == GameClient.Singleton.MapID)
			{
				MoveToTalk(mWalkBtwMapId, mWalkBtwMapPos, mWalkBtwNpc, mQuestId);
			}
			else{
				KeyMapPath.TpInfo tpinfo = mKeyMapPath.GetTargetPos();
				if(null != tpinfo)
				{
					MoveToTp(tpinfo.mPos, tpinfo.mNpcId, tpinfo.mMenuIndex);
				}
			}
			
		}
	}
	#endregion
	
	/// <summary>
	/// Called with a range value while a path exists. It advances waypoints and checks whether the
	/// recorded goal has been reached; with no path it does nothing.
	/// </summary>
	public void User2TargetRange (double range, Vector3 destPos)
	{
		
		if (mPathPos == null) {
			return;
		}

		// While waypoints remain, a range under 0.5 moves on to the next one. The goal checks
		// below run only when that step ends the path, or when range is 0.5 or more, so an action
		// can fire before the last waypoint is reached.
		if (!mPathArrived) {
			if (range < 0.5f) {
				MoveToNextPos (false);
				if (!mPathArrived) {
					return;
				}
			}
		}
		
		//计算与目标实体的距离作为校正
		float distance = 0;
		// Squared planar distance to mTargetPos, using x and z only. Each case compares it with
		// mRange unsquared, so an mRange of 4 triggers within 2 units and an mRange of 1 within 1
		// unit.
		distance = ((mUser.GetInstance().Pos.x - mTargetPos.x) * (mUser.GetInstance().Pos.x - mTargetPos.x) + (mUser.GetInstance().Pos.z - mTargetPos.z) * (mUser.GetInstance().Pos.z - mTargetPos.z));

		switch (mMoveToType) {
		case TMoveToWorkType.Attack:

			
			// Near the stored position, the live target is checked again. If it is in range, the
			// user attacks with the saved slot; otherwise MoveToAttack re-paths to where the
			// target now stands, because its position no longer matches mTargetPos.
			if(mRange >= distance)
			{
				EntityCL mTargetEntity = EntityManager.instance.GetEntity(mUser.Selection);
				// The selection is gone, so the goal type is dropped and later calls skip this
				// case.
				if(mTargetEntity == null){
					mMoveToType = TMoveToWorkType.Undefine;
					break;
				}
				
				float attackDis = ((mUser.GetInstance().Pos.x - mTargetEntity.GetInstance().Pos.x) * (mUser.GetInstance().Pos.x - mTargetEntity.GetInstance().Pos.x) + (mUser.GetInstance().Pos.z - mTargetEntity.GetInstance().Pos.z) * (mUser.GetInstance().Pos.z - mTargetEntity.GetInstance().Pos.z));
				if(mRange >= attackDis)
				{
					Stop();
					
					mUser.AttackImpl(mTempPhraseSlot,0);
				}
				else{
					MoveToAttack(mTempPhraseSlot, mRange);
					
				}
			}
			
			break;
		case TMoveToWorkType.AutoAttack:
			if(mRange >= distance)
			{
				// Stops first, then sets the auto-attack flag that AutoAttacking reports.
				Stop();
				StartAutoAttack();
			}
			break;
		case TMoveToWorkType.Talk:
			if(mRange >= distance)
			{
				StopToTalk();
			}
			break;
		case TMoveToWorkType.AutoLook:
			if(mRange >= distance)
			{
				StopToLook();
			}
			break;
		case TMoveToWorkType.PickMaterial:
			if(mRange >= distance)
			{
				Stop();
				// Harvests the entity currently held by UserController, not an entity looked up
				// from mTargetNpc.
				NPCEntity m_NpcEntity =  UserController.Instance.SelectEntity;
				if(m_NpcEntity!=null)
				{
					BattlefieldManager.instance.TryHarvestMaterial(m_NpcEntity);
				}
			}
			break;
		case TMoveToWorkType.PickMaterialTemp:
			if(mRange >= distance)
			{
				Stop();

				// The target is found by its alias in mTargetNpc, and the collect request carries
				// its dataset id.
				NPCEntity npcent = EntityManager.instance.GetEntityByAlias(mTargetNpc) as NPCEntity;
				if(null != npcent)
				{
					List<UInt32> idList = new List<uint>();
					idList.Clear();
					idList.Add(npcent.GetDatasetId());
					T3MsgHandle.MsgPhrase.SendCollect(npcent.GetDatasetId());
				}
			}
			break;
		case TMoveToWorkType.PickItem:
			if(mRange >= distance)
			{
				Stop();
				// mTargetDataSetId holds the slot value given to MoveToPickItem.
				T3MsgHandle.MsgItem.SendPickItem(mTargetDataSetId);
			}
			break;
		case TMoveToWorkType.Teleport:
			if(mRange >= distance)
			{
				// Unlike Stop, this keeps mWalkBetweenMapIng set, so the next map load continues
				// the cross-map walk.
				StopWithoutBreakMaps();
				
				EntityCL tpNpc = EntityManager.instance.GetEntityByAlias(mTargetNpc);
				if(tpNpc != null)
				{
					// The teleport NPC is selected before the bot chat request carrying
					// mTpMenuIndex is sent.
					mUser.Selection = tpNpc.GetSlot();
					
					T3MsgHandle.MsgBotChat.SendBotChatService(14,mTpMenuIndex);
				}
			}
			break;
		default:
			break;
		}
	}
	
	private TMoveToWorkType mMoveToType = TMoveToWorkType.Undefine;
	
	/// <summary>
	/// Phrase slot used by the Attack goal. It holds 255 until MoveToAttack sets it.
	/// </summary>
	private int mTempPhraseSlot = 255;
	
	/// <summary>
	/// Goal position for the distance checks. StopMoveToDo resets it to zero.
	/// </summary>
	private Vector3 mTargetPos = Vector3.zero;
	
	public void MoveToAttack(int phraseId, float range) {
		EntityCL mTargetEntity = EntityManager.instance.GetEntity(mUser.Selection);
		if(mTargetEntity == null){
			return;
		}
		
		Vector3 curPos = mTargetEntity.GetPosition();
		//如果目标没有改变状态 那么就留在原地算了
		if(TMoveToWorkType.Attack == mMoveToType && curPos.x == mTargetPos.x && curPos.z == mTargetPos.z)
		{
			return;
		}
		mTempPhraseSlot = phraseId;
		mRange = range;
		mTargetPos = mTargetEntity.GetPosition();
		mMoveToType = TMoveToWorkType.Attack;
		GetInstance().MoveToPosByAI(mTargetPos);
	}
	
	public void MoveToTp( Vector3 pos, uint targetNpc, byte menuIndex)
	{
		// A squared range of 4 means the teleport fires within 2 units.
		mRange = 4f;
		mTargetPos = pos;
		mTargetNpc = targetNpc;
		mTpMenuIndex = menuIndex;
		mMoveToType= TMoveToWorkType.Teleport;
		MoveToPosByAI(pos);
	}
	
	/// <summary>
	/// On the current map it records a Talk goal and either talks at once or paths there. For
	/// another map it stores the goal for OnEnterNewMap and requests the map route.
	/// </summary>
	public void MoveToTalk(ushort mapId, Vector3 pos, uint targetNpc, uint questId = 0)
	{
		mRange = 4f;
		if(GameClient.Singleton.MapID == mapId)
		{
			float distance = ((mUser.GetInstance().Pos.x - pos.x) * (mUser.GetInstance().Pos.x - pos.x) + (mUser.GetInstance().Pos.z - pos.z) * (mUser.GetInstance().Pos.z - pos.z));
			mTargetPos = pos;
			mTargetNpc = targetNpc;
			mMoveToType = TMoveToWorkType.Talk;
			mQuestId = questId;
			// Already within range, so the user talks immediately and no path is built.
			if(distance <= mRange)
			{
				StopToTalk();
			}
			else{
				MoveToPosByAI(pos);
			}
		}
		else{
			// mMoveToType is left unchanged here; the Talk goal is set later, when OnEnterNewMap
			// calls this method on the target map.
			mWalkBtwMapPos = pos;
			mWalkBtwNpc = targetNpc;
			mWalkBtwMapId = mapId;
			mQuestId = questId;
			MoveToPosByAI(mapId, pos);
		}
	}
	
	/// <summary>
	/// Follows the same split as MoveToTalk, but ends in StopToLook and carries no quest id.
	/// </summary>
	public void MoveToLook(ushort mapId, Vector3 pos, uint targetNpc)
	{
		mRange = 4f;
		if(GameClient.Singleton.MapID == mapId)
		{
			float distance = ((mUser.GetInstance().Pos.x - pos.x) * (mUser.GetInstance().Pos.x - pos.x) + (mUser.GetInstance().Pos.z - pos.z) * (mUser.GetInstance().Pos.z - pos.z));
			mTargetPos = pos;
			mTargetNpc = targetNpc;
			mMoveToType = TMoveToWorkType.AutoLook;
			if(distance <= mRange)
			{
				StopToLook();
			}
			else{
				MoveToPosByAI(pos);
			}
		}
		else{
			
			mWalkBtwMapPos = pos;
			mWalkBtwNpc = targetNpc;
			mWalkBtwMapId = mapId;
			MoveToPosByAI(mapId, pos);
		}
	}
	
	/// <summary>
	/// Stops, then turns the user and the NPC to face each other. If the NPC is not found, it only
	/// stops.
	/// </summary>
	public void StopToLook()
	{
		Stop();
		NPCEntity mTargetNpc = EntityManager.instance.GetEntityByAlias(this.mTargetNpc) as NPCEntity;
		if(mTargetNpc != null)
		{
			mUser.Dir(mTargetNpc.GetPosition() - mUser.GetPosition());
            mTargetNpc.Dir(mUser.GetPosition() - mTargetNpc.GetPosition());
		}
	}
	
	/// <summary>
	/// Stops, selects the NPC, plays its dialogue effect, opens PNP_NPC with mQuestId as an
	/// argument and requests NPC info. A missing NPC leaves only the stop.
	/// </summary>
	private void StopToTalk()
	{
		Stop();
		NPCEntity mTargetNpc = EntityManager.instance.GetEntityByAlias(this.mTargetNpc) as NPCEntity;
		if(mTargetNpc != null)
		{
			mUser.Selection = mTargetNpc.GetSlot();
            mTargetNpc.PlayCharacterEventFx(TCharacterStaticFXType.Dialogue, 5f);
			GameUIManager.instance.AddShowArgs("PNP_NPC", mQuestId);
			GameUIManager.instance.ShowWindow("PNP_NPC");
			T3MsgHandle.MsgBotChat.SendRequestNPCInfo();
		}
	}
	
	private float mRange;
	private uint mTargetNpc;

	private uint mTargetDataSetId;

	public void MoveToPickMaterial(Vector3 pos, float range)
	{
		mRange = range;
		mTargetPos = pos;
		mMoveToType = TMoveToWorkType.PickMaterial;
		GetInstance().MoveToPosByAI(pos);
	}
	
	public void MoveToPickTemp(Vector3 pos, uint targetNpc)
	{
		// Ranges are squared, so 2 triggers within about 1.41 units.
		mRange = 2f;
		mTargetPos = pos;
		mTargetNpc = targetNpc;
		mMoveToType = TMoveToWorkType.PickMaterialTemp;
		GetInstance().MoveToPosByAI(pos);
	}

	public void MoveToPickItem(Vector3 pos, uint slot)
	{
		mRange = 1f;
		mTargetPos = pos;
		mTargetDataSetId = slot;
		mMoveToType = TMoveToWorkType.PickItem;
		GetInstance().MoveToPosByAI(pos);
	}
	
	/// <summary>
	/// The first flag chooses mode 0 for the opening move and mode 1 for every later waypoint. When
	/// the index passes the end, the path is marked arrived.
	/// </summary>
	public void MoveToNextPos(bool first)
	{
		// A dead user neither advances nor arrives.
		if(mUser.GetMode() == MBEHAV.EMode.DEATH)
		{
			return;
		}
		
		if (mPathPos == null) {
			return;
		}

		int length = mPathPos.Length;
		// With several points the index is bumped before use, so index 0 is never walked to. For a
		// path [A,B,C], successive calls move to B, then C, and the third call reaches index 3 and
		// marks arrival.
		if(length > 1)
			mPathPosIndex++;

		if (mPathPosIndex < length) {
			if (first) {
				mUser.MoveToPosition (mPathPos [mPathPosIndex], 0);

			} else {
				mUser.MoveToPosition (mPathPos [mPathPosIndex], 1);
			}

			// With a single point the user walks to index 0, and the index is bumped afterwards so
			// the next call marks arrival.
			if(length == 1)
				mPathPosIndex++;
		} else {
			SetArrived (true);
		}
	}
	
	public void MoveToPosByAI( Vector3 pos)
	{
		mPathPosIndex = 0;
		// The route comes back asynchronously through PathManager.OnFindWay, which OnInit bound to
		// FindPathSuccessedEx.
		PathManager.GetInstance().MoveToPosition(mUser.GetPosition(), pos);
	}
	
	public void MoveToPosByAI(ushort targetMapId, Vector3 pos)
	{
		if(targetMapId == GameClient.Singleton.MapID)
		{			
			mPathPosIndex = 0;
			PathManager.GetInstance().MoveToPosition(mUser.GetPosition(), pos);
		}
		else{
			// The target is on another map, so the inter-map route is requested from the server
			// instead of pathing locally.
			T3MsgHandle.MsgEntity.GetMapPath(GameClient.Singleton.MapID, targetMapId);
		}
	}

	public void RemovePath()
	{
		mPathPos = null;
		mPathPosIndex = 0;
		// Also re-enables the air walls through SetArrived(true).
		SetArrived (true);
		
	}
	
	/// <summary>
	/// Air-wall colliders are disabled while a path is being walked and re-enabled on arrival or
	/// removal. A null array and null entries are skipped.
	/// </summary>
	private void SetArrived (bool arrived)
	{
		mPathArrived = arrived;
		if (arrived) {
			if(null != mAirWalls)
			{
				for(int i = 0; i < mAirWalls.Length; i++)
				{
					if(null != mAirWalls[i] && null != mAirWalls[i].collider)
					{
						mAirWalls[i].collider.enabled = true;
					}
				}
			}
		}else
		{
			if(null != mAirWalls)
			{
				for(int i = 0; i < mAirWalls.Length; i++)
				{
					if(null != mAirWalls[i] && null != mAirWalls[i].collider)
					{
						mAirWalls[i].collider.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the goal, cancels any cross-map walk, drops the path and halts the user. Unlike
	/// StopWithoutBreakMaps, it does not check mUser for null.
	/// </summary>
	public void Stop()
	{
		StopMoveToDo();
		BreakMapsWalk();
		
		RemovePath();
		mUser.Stop();
	}
	
	public void StopWithoutBreakMaps()
	{
		if(mUser == null)
		{
			return;
		}
		StopMoveToDo();

		RemovePath();
		mUser.Stop();
	}
	
	public void BreakMapsWalk()
	{
		mWalkBetweenMapIng = false;
	}

	
	public void StopMoveToDo()
	{
		// With the type cleared, User2TargetRange falls through to its default branch.
		mMoveToType = TMoveToWorkType.Undefine;
		mTargetPos.Set(0, 0, 0);
		
	}

	/// <summary>
	/// Resumes any cross-map walk, turns on connection checking, shows the connecting window and
	/// reports the scene as loaded. If boolean parameter 0 is true, it also sends RequestFbStart.
	/// </summary>
	public void OnLoadAllObjEnd(ClientEvent eve)
	{
		OnEnterNewMap();
		
		bool byteval = false;
		eve.GetParameterBool(ref byteval, 0);
		
		GameClient.Singleton.GetNetManager().SetCheckConnection(true);
		
		GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting);
		
		T3MsgHandle.MsgClient.LoadNewSceneComplete();

        if (byteval)
        {
            T3MsgHandle.MsgClient.RequestFbStart();
        }
	}
	
	/// <summary>
	/// Reads string parameters from the event: the map id, x, y, a unit value and an action type,
	/// plus an optional NPC alias. It converts them to a client position and dispatches the action
	/// through DoAction.
	/// </summary>
	public void OnUIFindPath(ClientEvent eve)
	{
		
		Vector3 pos = Vector3.zero;
		uint unit = 0;
		
		UInt16 loc_mapId = 0; // 进入地图
		int loc_x = 0; // 进入地图出生点
		int loc_y = 0;
		int loc_z = 0;
		TMoveToWorkType actionType = TMoveToWorkType.Undefine; // default: MoveToTalk
		UInt32 npcID = 0;
		EntityCL tempEnti = null;
		try{
			
			string mapidstr = string.Empty;
			eve.GetParameterString(ref mapidstr, 0);
			loc_mapId = System.Convert.ToUInt16(mapidstr);

			#region 在当前是主城的时候 如果选择寻路的地图是一个副本  那么自动进入副本
			// The target map has a dungeon sheet, so the event is re-posted as GEENTERDUNGDON and
			// no path is built.
			if((loc_mapId != GameClient.Singleton.MapID))
			{
				string dunnasheet = SceneManager.GetInstance().GetDungeonSheet(loc_mapId);
				if(!string.IsNullOrEmpty(dunnasheet))
				{
					ClientEvent mCEvent = ClientEventManager.instance.AddEvent (GameEventID.GEENTERDUNGDON);
					if(mCEvent != null){
						mCEvent.SetID(GameEventID.GEENTERDUNGDON);
						mCEvent.AddParameter(dunnasheet);
					}
					return;
				}
			}
			#endregion

			// A failure here is logged. Values parsed before the failing one are kept, and the
			// rest stay at their defaults.
			try{
			
				string locxstr = string.Empty;
				eve.GetParameterString(ref locxstr, 1);
				loc_x = System.Convert.ToInt32(locxstr);
				
				string locystr= string.Empty;
				eve.GetParameterString(ref locystr, 2);
				loc_y = System.Convert.ToInt32(locystr);
				
				string npcidstr = string.Empty;
				eve.GetParameterString(ref npcidstr, 3);
				unit = System.Convert.ToUInt32(npcidstr);
				
				string stractiontype = string.Empty;
				eve.GetParameterString(ref stractiontype, 4);
				actionType = (TMoveToWorkType)System.Convert.ToInt32(stractiontype);
				
			}catch(Exception e){
				DebugLog.LogException(e.Message.ToString());
			}
			
			// Optional sixth parameter, the NPC alias. When x and y are both 0, the live entity's
			// position later replaces the converted one.
			if(eve.GetParametersCout() > 5){
				string strnpcid = string.Empty;
				eve.GetParameterString(ref strnpcid, 5);
				npcID = System.Convert.ToUInt32(strnpcid);
				if(loc_x == 0 && loc_y == 0){
					tempEnti = EntityManager.instance.GetEntityByAlias(npcID);
				}
			}
		}catch{
			DebugLog.LogWarning("Parameter Error");
		}
		
		
		// loc_z stays 0, and the server y value goes into the second slot.
		GameClient.ServerPosToClientPos(loc_x, loc_y, loc_z, ref pos.x, ref pos.y, ref pos.z, loc_mapId);
		
		if(tempEnti != null)
		{
			pos = tempEnti.GetPosition();
		}

		// unit is passed on as the quest id.
		DoAction(loc_mapId, pos, actionType, npcID, unit);

	}
	
	private UInt16 mWalkBtwMapId;
	private Vector3 mWalkBtwMapPos = Vector3.zero;
	private uint mWalkBtwNpc;
	private uint mQuestId;
	private byte mTpMenuIndex;

	private void OnGoToPickQuest(ClientEvent eve)
	{
		string mnpcId = string.Empty;
		eve.GetParameterString(ref mnpcId, 0);
		try{
			uint npcid = System.Convert.ToUInt32(mnpcId);
			
			NPCEntity mNpcEnti = EntityManager.instance.GetEntityByAlias(npcid) as NPCEntity;
			if(mNpcEnti == null)
			{
				return;
			}
		
			DoAction(GameClient.Singleton.MapID, mNpcEnti.GetPosition(), TMoveToWorkType.Talk, npcid);

		}catch{
			ClientCommon.Log("convert failed?");
		}
	}

	private void OnMissionPlaceHolder(ClientEvent eve)
	{
		UnityEngine.Debug. LogError("ohh, be poked.......");
		T3MsgHandle.MsgMission.SendClientEvent((int)eve.GetID());
	}
	
	/// <summary>
	/// Attack becomes an AutoAttack walk and PickMaterialTemp is ignored. Talk passes the quest id,
	/// while every other type becomes a talk without one.
	/// </summary>
	private void DoAction(UInt16 mapid, Vector3 pos, TMoveToWorkType actionType, uint npcID, uint questId = 0)
	{
		switch (actionType) {
		case TMoveToWorkType.Talk:
			MoveToTalk(mapid, pos, npcID, questId);
			break;
		case TMoveToWorkType.Attack:
			MoveToAutoAttack(mapid, pos);
			break;
		case TMoveToWorkType.PickMaterialTemp:
			break;
		default:
			MoveToTalk(mapid, pos, npcID);
			break;
		}
	}
	
	/// <summary>
	/// Ignored when the dungeon information panel is open or a dungeon is already playing.
	/// </summary>
	private void OnEnterDungeon(ClientEvent eve)
	{
		if(GameUIManager.instance.IsPanelVisible("PDS_DungeonInformation"))
			return;
		if(DungeonManager.Instance.DungeonPlaying()){
			MessageCodeMgr.instance.ShowMessage("TRACE_CANNOT_TO_OTHER_DUNGEON");
			return;
		}
		
		string dungeonid = string.Empty;
		eve.GetParameterString(ref dungeonid, 0);
		uint loc_id = 0;
		T3Sheets.DungeonSheet	mSheet = SheetManager.GetInstance().GetDungeonSheet(dungeonid);
		if(mSheet != null)
		{
			loc_id = (UInt32)mSheet.sheetID.ID;
		}
		
		// The string is not a known sheet name, so it is read as a numeric id. If that fails too,
		// 0 is passed to SetTrackingDungeon.
		if(loc_id == 0)
		{
			try{
				loc_id = System.Convert.ToUInt32(dungeonid);
			}catch
			{
				ClientCommon.Log("convert failed miao");
			}
		}
		DungeonManager.Instance.SetTrackingDungeon(loc_id);
	}
	
	/// <summary>
	/// When UseItemBySheet returns false, a warning confirmation opens with its confirm callback
	/// cleared.
	/// </summary>
	private void OnUseItem(ClientEvent eve)
	{
		string itemid = string.Empty;
		eve.GetParameterString(ref itemid, 0);
		
		if(!PlayerInvManager.GetInstance().UseItemBySheet(System.Convert.ToUInt32(itemid)))
		{
			AffrimManager.GetInstance().OnAffirmed = null;
			AffrimManager.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_no_item");
			GameUIManager.instance.ShowWindow("PAF_Affirm");
		}
	}

    public void SetPathGridCompnent(PathGridComponent pgc)
    {
        mPathGridCompnent = pgc;
    }

    public PathGridComponent GetPathGridCompnent()
    {
        return mPathGridCompnent;
    }
	
	#region auto attack
	private bool mAutoAttacking = false;
	/// <summary>
	/// Uses the map overload of MoveToPosByAI, so a target on another map triggers a server route
	/// request.
	/// </summary>
	public void MoveToAutoAttack(ushort mapId, Vector3 pos)
	{
		mRange = 1f;
		mTargetPos = pos;
		mMoveToType = TMoveToWorkType.AutoAttack;
		GetInstance().MoveToPosByAI(mapId,  mTargetPos);
	}
	
	/// <summary>
	/// User2TargetRange has no branch for AutoPickMaterial, so arrival triggers no action.
	/// </summary>
	public void MoveToAutoPick(ushort mapId, Vector3 pos)
	{
		mRange = 1f;
		mTargetPos = pos;
		mMoveToType = TMoveToWorkType.AutoPickMaterial;
		GetInstance().MoveToPosByAI(mapId,  mTargetPos);
	}
	
	public void StopAllAutoAction()
	{
		StopAutoAttack();
		StopAutoPick();
	}
	
	public void StartAutoAttack()
	{
		mAutoAttacking = true;
	}
	
	public void StopAutoAttack()
	{
		mAutoAttacking = false;
	}
	
	/// <summary>
	/// Turns on the phrase auto state and attacks the selection if it is a monster. Otherwise it
	/// looks for the nearest monster first.
	/// </summary>
	public void AutoAttack()
	{
		if(mUser == null)
			return;
		PhraseManager.instance.SetAutoState(true);
		EntityCL mCurEnti = EntityManager.instance.GetEntity(mUser.Selection);
		if(mCurEnti == null)
		{
			AttackFirstMonster();
		}
		else{
			if(mCurEnti.GetNPCType() != NPCType.Monster)
			{
				AttackFirstMonster();
			}
			else{
				mUser.AttackImpl();
			}
		}
	}
	
	public bool AutoAttacking
	{
		get { return mAutoAttacking; }
		set { mAutoAttacking = value; }
	}
	
	private void AttackFirstMonster()
	{
		if(mUser == null)
			return;
		if (mUser.GetAttackTargetType() == 1)
            return; // 目前只有对玩家动手防止连续进入和离开

		// Searches for the nearest attackable monster with radius 25f. AttackImpl runs even when
		// none is found, using the existing selection.
		CharacterEntity target = AttackModeManager.Instance.GetNearestCanAttackEntity(TAttactMode.AllKill, TAttactTargetType.AttactMonster, 25f);


		if (target != null)
		{
			mUser.Selection = target.GetSlot();
			
		}
						
		mUser.AttackImpl();
	}
	#endregion
	
	#region auto pick material
	private bool mAutoPicking = false;
	public void StartAutoPick()
	{
		mAutoPicking = true;
	}
	
	public void StopAutoPick()
	{
		mAutoPicking = false;
	}
		
	/// <summary>
	/// Runs only while mAutoPicking is set. A harvestable NPC selection is kept, and any other
	/// selection starts a scan. A selected NPC-type entity that is not an NPCEntity ends the check.
	/// </summary>
	public void AutoPickMaterial()
	{
		if(mUser == null)
			return;
		if(mAutoPicking)
		{
			EntityCL mCurEnti = EntityManager.instance.GetEntity(mUser.Selection);
			if(mCurEnti == null)
			{
				PickFirstMaterial();
			}
			else{
				if(mCurEnti.GetEntityType() != EntityType.NPC)
				{
					PickFirstMaterial();
				}
				else{
					NPCEntity mCurNpc = mCurEnti as NPCEntity;
					if(mCurNpc == null)
					{
						return;
					}
					if(!mCurNpc.CanHarvest())
					{
						PickFirstMaterial();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks every entity slot and sends a collect request for each harvestable NPC, so the
	/// selection ends on the last one found.
	/// </summary>
	private void PickFirstMaterial()
	{
		for(int i = 0; i < EntityManager.instance.entityList.Length; i++)
		{
			EntityCL entity = EntityManager.instance.GetEntity(i);
			if(entity != null && entity.GetEntityType() == EntityType.NPC)
			{
				NPCEntity npcEnti = entity as NPCEntity;
				if(npcEnti == null)
				{
					continue;
				}
				if(npcEnti.CanHarvest())
				{
					mUser.Selection = npcEnti.GetSlot();
					List<UInt32> idList = new List<uint>();
					idList.Clear();
					idList.Add(npcEnti.GetDatasetId());
					T3MsgHandle.MsgPhrase.SendCollect(npcEnti.GetDatasetId());
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Always returns true and does not use deltaTime.
	/// </summary>
	public bool OnUpdate(float deltaTime)
	{
		return true;
	}

	/// <summary>
	/// Without physics, it adds or removes obj's colliders in the SimpleWorld navigation raster.
	/// With physics, it only enables or disables those colliders.
	/// </summary>
	public void DynBlock(GameObject obj,bool add,bool physics=false)
	{
		if(null == obj)
			return;
		if(!physics)
		{
			SimpleWorld.GetInstance().DynRasterize(obj.collider,add);

			Collider[] colliders = obj.GetComponentsInChildren<Collider>();
			for(int i = 0;i < colliders.Length;++i)
				SimpleWorld.GetInstance().DynRasterize(colliders[i],add);
		}
		else
		{
			if(add)
			{
				if(obj.collider!=null)
					obj.collider.enabled= true;
				Collider[] colliders = obj.GetComponentsInChildren<Collider>();
				for(int i = 0;i < colliders.Length;++i)
				{
					if(colliders[i].collider!=null)
						colliders[i].collider.enabled = true;
				}
			}
			else
			{
				if(obj.collider!=null)
					obj.collider.enabled= false;
				Collider[] colliders = obj.GetComponentsInChildren<Collider>();
				for(int i = 0;i < colliders.Length;++i)
				{
					if(colliders[i].collider!=null)
						colliders[i].collider.enabled = false;
				}
			}	
		}	
	}
	
	private Collider[] mAirWalls;
	/// <summary>
	/// Caches every collider under aw, including its own, for SetArrived to toggle. A null argument
	/// clears the cache.
	/// </summary>
	public void SetAirWall(GameObject aw)
	{
		if(null != aw)
		{
			mAirWalls = aw.GetComponentsInChildren<Collider>();

		}
		else {
			mAirWalls = null;
		}
	}

	/// <summary>
	/// Only turns the user and the sheet's NPC to face each other; it does not move the user.
	/// </summary>
	public void MoveToNpc(T3Sheets.NpcSheet sheet)
	{
		if(null == sheet)
			return;
		if(null == mUser)
			return;
		NPCEntity mTargetNpc = EntityManager.instance.GetEntityBySheetID(sheet.sheetID.ID) as NPCEntity;
		if(mTargetNpc != null)
		{
			mUser.Dir(mTargetNpc.GetPosition() - mUser.GetPosition());
            mTargetNpc.Dir(mUser.GetPosition() - mTargetNpc.GetPosition());
		}
	}

	private NavigationAgentComponent mNaviAgent;
	private PathGridComponent mPathGridCompnent;

	public void MoveToNearNpc()
	{
		if(null == mUser)
			return;
		// Acts only when the current map ID is 19.
		if(GameClient.Singleton.MapID != 19)
			return;

		NPCEntity mTargetNpc = UserController.Instance.GetNearFriendlyEntity() as NPCEntity;;
		if(mTargetNpc == null)
			return;

		
		mUser.SetSpeedModifer(1.0f);
		// Sets the attack time nine seconds in the past before walking to look at the nearest
		// friendly NPC.
		mUser.mAttackTime =  Time.time - 9.0f ;
		GetInstance().MoveToLook(GameClient.Singleton.MapID,mTargetNpc.GetPosition(),mTargetNpc.GetNpcAlias());
	}

	private ObstacleGridComponent mOgc;
	/// <summary>
	/// Reads the user from EntityManager, not from mUser. A height below 0 asks the user to break
	/// its lock and teleport.
	/// </summary>
	public void MakeOverGround()
	{
		UserEntity mUser = EntityManager.instance.GetUserEntity();
		if(mUser == null)
		{
			return;
		}
		float y = mUser.GetPosition().y;
		if(y < 0)
		{
			mUser.WantBreakLockAndTP();
		}
	}
	public UserEntity GetUserEntity()
	{
		return mUser;
	}
}
