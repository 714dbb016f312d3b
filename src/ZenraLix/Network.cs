/*
 * Sends and receives framed game messages over an AsyncConnection, and keeps the timing state that
 * detects a dead link. Every outgoing message starts with a one-byte SYSTEM_*_CODE followed by its
 * payload and goes out through SendSockMsg. OnNewMessage reads that byte back and routes the rest
 * to the ping, proto, action, VP-tree or quit handlers. UpdateNetwork, called once per frame,
 * sends periodic pings and disconnects when nothing has arrived within the timeout. The timeout
 * clock is refreshed on connect, on each handled message and by SetAdditionalPing. The file also
 * holds a small ring-buffer pool of ActionGeneric objects and a stack of nested progress ranges.
 */
using System;
using Common;
using UnityEngine;
using FenteDex;
using T3StringManager;
using System.Collections.Generic;
using ZentaRix = global::ZentaRix;

namespace ZenraLix
{
	public class NetManager: AsyncConnection
	{
	/// <summary>
	/// Values start at 1, so LogOut is 1, RetToUpdate is 2 and ReconnectRemoteShard is 3.
	/// </summary>
	public enum DisconnectType { LogOut = 1, RetToUpdate, ReconnectRemoteShard }
	public delegate void FSDisconnect();
	public delegate void ConnectedFailed();
	
	/// <summary>
	/// These bytes are the first byte of every message; OnNewMessage handles only 1, 3, 5, 6 and 7,
	/// so an incoming 0, 2 or 4 falls into its default branch and returns -1.
	/// </summary>
	public const byte SYSTEM_LOGIN_CODE = 0;
	public const byte SYSTEM_PING_CODE = 1; 
	public const byte SYSTEM_SPANNING_LOGIN_CODE = 2;
	public const byte SYSTEM_PROTO_CODE = 3;
	public const byte SYSTEM_PROTOCOL_UPDATE_CODE = 4;
	public const byte SYSTEM_QUITGAME_CODE = 5;
    public const byte SYSTEM_ACTION_CODE = 6;
	public const byte SYSTEM_VPTREE_CODE = 7;
	public  const float MSG_SEND_DELTA_TIME = 0.1f;
	/// <summary>
	/// UpdateNetwork drops _AdditionalPingTime once more than this many ticks have passed since the
	/// last ping was sent.
	/// </summary>
	private const uint PING_CYCLE_TIME = 5000u;
	public delegate void UpdateChanges();
	public UpdateChanges CbUpdateChanges;
	
	#region Private-Fields
	
	private  GenericXmlMsgHeaderManager _GenericMsgHearderMgr = null;
	private  System.UInt32              _AckBitMask;
	/// <summary>
	/// Half of the last measured round trip, set from a ping reply.
	/// </summary>
	public   System.UInt32              _PingTime;
	public   System.UInt32              _LastPong;
	/// <summary>
	/// Extra allowance added to the network timeout; set by SetAdditionalPing and cleared by
	/// UpdateNetwork.
	/// </summary>
	private  System.UInt32              _AdditionalPingTime;
	/// <summary>
	/// Off by default; the timeout check in UpdateNetwork runs only while this is true, and both
	/// disconnect paths turn it off.
	/// </summary>
	private  bool                       _CheckNetConnection;
	/// <summary>
	/// Counts pings and spanning logins; SendSpanningLoginMessage resets it to 0 before counting
	/// itself.
	/// </summary>
	private  int                        _CurrentSendNumber;
	private  System.UInt32              _CurrentServerTick;
	public   System.UInt32              _UpdateTicks;
	public   System.UInt32              _LastSendPingTime;
	/// <summary>
	/// Tick of the last handled incoming message; the timeout is measured from it.
	/// </summary>
	public   System.UInt32              _LastRecvPkgTime;
	private int                         _LastReceivedNumber;
	private  DecodeProperties           _Properties             = new DecodeProperties();
    public FSDisconnect			OnFSDisconnect;
	public ConnectedFailed OnConnectedFailed;
	#endregion

    /// <summary>
    /// The queue is created with size 5, but the ring buffer keeps one slot empty, so it pools at
    /// most 4 objects.
    /// </summary>
    public NetManager()
	{
		Singleton<GenericXmlMsgHeaderManager>.CreateInstance();
        _GenericMsgHearderMgr = Singleton<GenericXmlMsgHeaderManager>.Instance;
	    _TmpActionQueue = new SafeQueue_ActionGeneric(5);
		// Both stamps start at the current tick, so the first timeout and pong age are measured
		// from construction.
		_LastPong = GetTick();
		_LastRecvPkgTime = GetTick();
    }
    
	private SafeQueue_ActionGeneric _TmpActionQueue;
	
	private ActionTargetSlot _TmpActionTargetSlot = new ActionTargetSlot();
	
	#region Public-Methods

	/// <summary>
	/// Read by OnConnectedServer to choose between the spanning login and the normal login.
	/// </summary>
	public bool SpanningMode
	{
		get{return _SpanningMode;}
		set{_SpanningMode = value;}
	}
	
	private  bool                       _SpanningMode;
	
    public DecodeProperties Properties
    {
        get 
        { 
            return _Properties; 
        }
    }

    /// <summary>
    /// 获取Changes
    /// </summary>
    public BetterList<Change> GetChanges()
    {
        return _Properties._Changes;
    }

    /// <summary>
    /// 返回服务器时间
    /// </summary>
    public System.UInt32 GetServerTick()
    {
        return _CurrentServerTick;
    }

    public void InitGenericMsg(byte[] fileMsgInfo)
    {
        // Numeric property registration runs before the header manager is initialized from the
        // supplied bytes.
        ActionSint64.RegisterNumericProperties4Triton3();

        _GenericMsgHearderMgr.init(fileMsgInfo);
    }
    public bool AddActionGenericDelegate( string name, MsgHeaderDelegate callback)
    {
        return _GenericMsgHearderMgr.SetMessageDelegate(name, callback);
    }

    /// <summary>
    /// Returns false only when UpdateConnection fails; a timeout disconnect still returns true.
    /// With the defaults of 5000 and 10000 and _AdditionalPingTime at 2000, a ping goes out every
    /// 5000 ticks and the link is dropped after more than 12000 ticks without a handled message.
    /// </summary>
    public  bool UpdateNetwork( float deltaTime )
    {
        if(!UpdateConnection())
        {
            return false;
        }

        // Measured once before any ping is sent, so the PING_CYCLE_TIME check below still sees the
        // interval that came before this frame's ping.
        UInt32 elapped = GetTick() - _LastSendPingTime;

		int pingInterval = (xyjClient.Setting.NetConfig != null) ? xyjClient.Setting.NetConfig.PingInterval : 5000;

        // The uint elapsed time and the int interval are both promoted to long for the comparison.
        if (elapped > pingInterval && IsConnected())
        {
            SendPingMessage();
            _LastSendPingTime = GetTick(); 
        }

        if (_CheckNetConnection)
        {
			int netTimtout = (xyjClient.Setting.NetConfig != null) ? xyjClient.Setting.NetConfig.NetTimeout : 10000;
            if (GetTick() - _LastRecvPkgTime > _AdditionalPingTime + netTimtout)
            {
                UnityEngine.Debug.Log("----> Network timeout, so discon\tnect " + GetTick() + " " + _LastRecvPkgTime + " " + netTimtout + " " +_AdditionalPingTime);
                Disconnected(NetState.State_DisconTimeout);
            }
            else     //加一上时候，让一次ping的时间正好跟gc ping的频率一样
            {
                // The link is still alive here; once a full ping cycle has passed, the extra
                // allowance is dropped so later checks use only the configured timeout.
                if (elapped > PING_CYCLE_TIME)
                {
                    _AdditionalPingTime = 0;
                }
            }
        }
		
        return true;
    }

    public  bool SendProtoMessage(ZentaRix::GameplayMessage gameMsg)
    {
		// The message writes its own body after the type byte; the method returns true in every
		// case.
		BitMemStream msg = GetSendMsg();
		byte		msg_type = SYSTEM_PROTO_CODE;
	    msg.Serial(ref msg_type);
	    gameMsg.SerialTo(ref msg);
	    SendSockMsg(msg);
		return true;
    }
	
	public bool SendActionGeneric(BitMemStream outmsg)
	{
		// Takes an object from the pool when one is available (reset first), otherwise creates
		// one, then loads it with outmsg.
		var action = GetActionGeneric();
		action.Set(outmsg);
	    SendAction(action);
		return true;
	}
	
	public void SendAction(Action action)
	{
		// Action framing is type byte 6 followed by whatever ActionFactory.Pack writes for the
		// action.
		BitMemStream msg = GetSendMsg();
	    	byte msg_type = SYSTEM_ACTION_CODE;
	    	msg.Serial(ref msg_type);
		ActionFactory.Pack(action, ref msg);
		SendSockMsg(msg);
	}

	public void PushTargetSlot(byte slot, TargetType targetType)
	{
		// One shared instance is overwritten on each call, so the slot and target type are those
		// of the latest call.
		_TmpActionTargetSlot.Slot = slot;
		_TmpActionTargetSlot.TargetType = (uint)targetType;
		SendAction(_TmpActionTargetSlot);
	}
	
	public void PushTargetsPos(ref EntityPos targetPos)
	{
		var action = new ActionTargetPos();
		action.setValue(ref targetPos);
		SendAction(action);
	}
	public void SendLoginMessage(LoginCookie lc)
	{
        // The request carries account, language, gateway, a login token built from the cookie and
        // the app version, and is written as protobuf after type byte 0.
        var loginGameMsg = new ZentaRix::PBEnterGameRequest();
		loginGameMsg.account = Singleton<LoginManager>.GetInstance().UserAccount;
		loginGameMsg.language = StringManagerParser.CurrentLangStr;
		loginGameMsg.gateway_id = (uint)RealSingleton<ServiceManager>.GetInstance().ActiveGatewayID;

        ZentaRix::PBLoginToken lt = new ZentaRix::PBLoginToken();
        lt.user_addr = lc.m_UserAddr;
        lt.user_key = lc.m_UserKey;
        lt.game_id = Convert.ToUInt32(PlatformManger.instance.TrueGameId);
        lt.user_id = lc.UserID;
    	loginGameMsg.login_token = lt;
		
        ZentaRix::PBClientDeviceInfo cdinfo = new ZentaRix::PBClientDeviceInfo();
        cdinfo.app_version = (uint)xyjClient.mResVersion.AppVersionInt;
        loginGameMsg.device_info = cdinfo;
		

        BitMemStream msg = GetSendMsg();
        byte msg_type = SYSTEM_LOGIN_CODE;
        msg.Serial(ref msg_type);
        msg.WirtePB<ZentaRix::PBEnterGameRequest>(loginGameMsg);
        SendSockMsg(msg);
		msg = null;
    }

	public void SendPingMessage()
    {
        BitMemStream msg = GetSendMsg();
        byte  msg_type = SYSTEM_PING_CODE;
        msg.Serial(ref msg_type);
        // The same tick is written twice; OnNewMessage reads the first echoed value back to
        // compute the round trip.
        System.UInt32 time = GetTick();
        msg.Serial(ref time);
        msg.Serial(ref time);
        SendSockMsg(msg);
		
		_CurrentSendNumber++;
    }

    public int DecodeVPTree(ref BitMemStream msgin)
    {
        // The server tick comes first in the stream and is copied to the properties and the client
        // clock before the visual properties are decoded.
        msgin.Serial(ref _CurrentServerTick);
        _Properties._CurrentServerTick = _CurrentServerTick;
        ClientTime.GetInstance().UpdateCurClientTick(_CurrentServerTick);
        _Properties.DecodeVisualProperties(ref msgin);
        // Invoked without a null check, so CbUpdateChanges must be assigned before the first
        // VP-tree message arrives.
        CbUpdateChanges();
        return 0;
    }

	public int DecodeQuitNotice(ref BitMemStream msgin)
	{
		int reason = 0;
		msgin.Serial(ref reason);
		string strReason = null;
		// A nonzero reason becomes the string key (reason 12 gives "12"); only when the reason is
		// 0 does a string key follow in the stream.
		if (reason!=0)
		{
			strReason = ((int)reason).ToString();
		}
		else
		{
			msgin.Serial(ref strReason);
		}

		string str1 = Singleton<StrMgrEx>.GetInstance().GetStr(strReason) ;
		// Both buttons of the window lead to ReturnToLogin, and the disconnect happens right after
		// the window is shown.
		Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(str1, ReturnToLogin, ReturnToLogin);
		DisconnectServer(reason);

		return 0;
	}

	private void ReturnToLogin()
	{
		ReturnLoginManagerEx.GetInstance().RequestReturn2Login();// 请求退回登录界面
	}
	
	#endregion


	#region Network.Send-message-methods

	#endregion


	#region Network.Message-handling

	/// <summary>
	/// msgin's offset point to firs of actions! DecodeMessages() Decodes game messages
	/// </summary>
	protected override int	OnNewMessage(ref BitMemStream msgin)
	{
		// The initial value is overwritten by the read on the next line.
		byte msg_type = NetManager.SYSTEM_LOGIN_CODE;
		msgin.Serial(ref msg_type);
		switch(msg_type)
		{
			case NetManager.SYSTEM_PING_CODE:
			{
				System.UInt32 time = 0;
				msgin.Serial(ref time);
				_LastPong = GetTick();
				// Example: a ping stamped 1000 whose reply arrives at tick 1080 gives delta 80 and
				// _PingTime 40. A delta of zero or less keeps the previous value.
				int delta = (int)(_LastPong - time);
				if (delta > 0)
				{
					_PingTime = (System.UInt32)(delta/2);
				}
			}
			break;

			case NetManager.SYSTEM_PROTO_CODE:
			{
				uint nMsgID = 0;
				msgin.Serial(ref nMsgID);
				// 执行委托
			    try
			    {
                    // Handler exceptions are logged and swallowed so that the packet still
                    // refreshes _LastRecvPkgTime below.
                    Singleton<DalrotecMessageManager>.GetInstance().ExecuteDalrotecMessage(nMsgID, msgin);
			    }
			    catch(Exception e)
			    {
			        DebugLog.LogException(e.Message);
			    }
			}
			break;

            case NetManager.SYSTEM_ACTION_CODE:
        	{
                DecodeActions(ref msgin);
            }
        	break;
			case NetManager.SYSTEM_VPTREE_CODE:
			{
				try
				{
					DecodeVPTree(ref msgin);
				}
				catch (Exception e)
				{
					DebugLog.LogException(e.Message);
				}
			}
				break;
			case NetManager.SYSTEM_QUITGAME_CODE:
			{
				//被服务器退送到提示登录界面
				try
				{
					DecodeQuitNotice(ref msgin);
				}
				catch (Exception e)
				{
					DebugLog.LogException(e.Message);
				}
			}
				break;
		// Returning here skips the refresh below, so unknown messages do not keep the connection
		// alive.
		default:
                {
                    Debug.LogError("unknown type "+msg_type);
				    return -1;
                }
		}
		// Reached only for handled types, including those whose handler threw inside its try
		// block.
		_LastRecvPkgTime = GetTick();
		return 0;
	}

    /// <summary>
    /// Only an action with code 1 is treated as an ActionGeneric; its payload stream goes to the
    /// header manager's Execute. A null result or any other code is dropped silently.
    /// </summary>
    public void DecodeActions(ref BitMemStream inbox)
    {
        Action action = ActionFactory.Unpack(ref inbox);
        if(action == null)
        {
            return;
        }
        if(action.Code != 1)
        {
            return;
        }
        ActionGeneric generic = (ActionGeneric)action;
        BitMemStream tempMsg = generic.Get();
        _GenericMsgHearderMgr.Execute(ref tempMsg);
    }
	

	public uint GetTick()
	{
        // All ping and timeout arithmetic in this class uses this server-synchronized tick.
        return ClientTime.GetInstance().SynServerTick; 
	}

	#endregion

	/// <summary>
	/// Timers and properties are reset on every disconnect, but OnFSDisconnect fires only when the
	/// client did not close the link itself. Exceptions are logged as warnings, not rethrown.
	/// </summary>
	protected override void	OnDisconnected(NetState state)
	{
        try
        {
            Reset();
            
		if (state!=NetState.State_ClientClose)
		{
            UnityEngine.Debug.LogWarning("FS Close Connection");
				if (OnFSDisconnect!=null)
						OnFSDisconnect();
				
		}
		SetCheckConnection(false);
        }
        catch (Exception e)
        {
            Debug.LogWarning("OnDisconnected: " + e.ToString());
        }
	}
	
	/// <summary>
	/// //被动断网时不清除任何数据
	/// </summary>
	public override void	DisconnectServer(int reason)
	{
        try
        {
            // Timeout checking is switched off after the base disconnect, so UpdateNetwork cannot
            // report a timeout for a closed link.
            base.DisconnectServer(reason);

            SetCheckConnection(false);
        }
        catch (Exception e)
        {
            Debug.LogWarning("DisconnectServer: " + e.ToString());
        }
	}

    /// <summary>
    /// 重置服务器，客户端相关时间
    /// </summary>
    public void Reset()
    {
		// Every timestamp is set to the current tick, so ping intervals and timeouts start over
		// from now.
		_PingTime   = 0;
		_LastPong   = GetTick();
		_LastRecvPkgTime = GetTick();
		_UpdateTicks    = 0;
    	_LastSendPingTime = GetTick();
		_LastReceivedNumber = 0;
		
        _Properties.Clear();
        ClientTime.GetInstance().Clear();
    }
	
	private ActionGeneric GetActionGeneric()
	{
		ActionGeneric ag = null;
		// A pooled object is reset so no data from a previous send carries over.
		if(_TmpActionQueue.Pop (ref ag))
		{
			ag.Reset();
		}
		else
		{
			ag = new ActionGeneric();
		}
		return ag;
	}

	private void ReturnActionGeneric(ActionGeneric ag)
	{
		_TmpActionQueue.Push(ag);
		ag = null;
	}
	
    protected override void	OnConnectedServer()
    {
		if (_SpanningMode)
		{
		    // Either way, _LastRecvPkgTime is refreshed afterwards so the timeout counts from the
		    // moment of connection.
		    SendSpanningLoginMessage(Singleton<LoginManager>.GetInstance().LoginCookie);
		}
		else
		{
            SendLoginMessage(Singleton<LoginManager>.GetInstance().LoginCookie);
		}
		_LastRecvPkgTime = GetTick();
    }
	protected override void	OnConnectedServerFailed()
	{
		// Does nothing when no handler is attached.
		if (OnConnectedFailed!=null)
			OnConnectedFailed.Invoke();
	}
	public  void SetAdditionalPing(System.UInt32 ping)
    {
		_AdditionalPingTime = ping;
		// Refreshing the receive stamp gives the caller a full window of timeout plus the extra
		// ping from now.
		_LastRecvPkgTime = GetTick();
    }

    public  void SetCheckConnection(bool check)
    {
		_CheckNetConnection = check;
    }
    public  void SendSpanningLoginMessage(LoginCookie lc)
    {
        BitMemStream msg = GetSendMsg();
		// Fields are written in a fixed order: type byte 2, cookie, account, language, game id,
		// shard id.
		_CurrentSendNumber = 0;
        byte  msg_type = SYSTEM_SPANNING_LOGIN_CODE;
        msg.Serial(ref msg_type);
        lc.Serial(ref msg);
        string account = FenteDex.Singleton<LoginManager>.GetInstance().UserAccount;
        msg.Serial(ref account);
        string language = StringManagerParser.CurrentLangStr;
        msg.Serial(ref language);
        uint gameId = Convert.ToUInt32(PlatformManger.instance.TrueGameId);
        // A game id of 0 is replaced by the fixed fallback value.
        if(gameId == 0)
        {
            gameId = 530;
        }
        msg.Serial(ref gameId);
        ushort shardId = FenteDex.Singleton<LoginManager>.GetInstance().LoginShardId;
        msg.Serial(ref shardId);
        SendSockMsg(msg);
        msg = null;

		_CurrentSendNumber++;
        
    }

}

/// <summary>
/// Fixed-size ring buffer: _Head is the next slot to pop and _Tail the next slot to push. The queue
/// is empty when they are equal, and one slot is always left unused, so it holds at most size minus
/// 1 items.
/// </summary>
public class SafeQueue_ActionGeneric
			{
				// private data
				private int _Size;           // size of _ObjectArray
				private int _Head;          // array index of location of head element
				private int _Tail;           // array index of location of tail element
				private ActionGeneric[] _ObjectArray;

				// constructor
				public SafeQueue_ActionGeneric(int size)
				{
					_Size = size;
					_ObjectArray = new ActionGeneric[size];
				}

				// add an element to the end of the queue
				public bool Push(ActionGeneric obj)
				{
					int temp = _Head;
					
					// Full when the tail is just behind the head or has reached the last usable
					// slot. Example with size 5: head 2 and tail 1 is full, and head 0 and tail 4
					// is full.
					if((temp-_Tail == 1) || ((_Tail - temp) >= (_Size - 1)))	// full
					{
						return false;
					}
					
					_ObjectArray[_Tail] = obj;
					//下面强制将_Tail设为0时有遇到可重入问题。
					if (_Tail + 1 == _Size)
					System.Threading.Interlocked.Exchange(ref _Tail, 0);
					else
					System.Threading.Interlocked.Add(ref _Tail, 1);
					return true;
				}

				// returns the data of the first element and remove it from the queue
				public bool Pop(ref ActionGeneric obj)
				{
					if(_Head == _Tail)	// empty
					{
						return false;
					}
					
					obj = _ObjectArray[_Head];
					//下面强制将_Head设为0时有遇到可重入问题。
					if (_Head + 1 == _Size)
					System.Threading.Interlocked.Exchange(ref _Head, 0);
					else
					System.Threading.Interlocked.Add(ref _Head, 1);
					
					return true;
				}

				// return the number of elements in the queue
				public int Count()
				{
					// Adds the size back when the indices have wrapped. Example: head 3, tail 1,
					// size 5 gives -2 + 5 = 3.
					int result = _Tail - _Head; 
					
					return (result >= 0) ? result : result+_Size;
				}
			}
/// <summary>
/// Keeps a stack of nested progress ranges, starting with 0 to 1. Each push maps its bounds through
/// the current top range. Example: push 0.5 to 1, then push 0 to 0.5, gives a top range of 0.5 to
/// 0.75, so GetCropedValue(0.5) returns 0.625.
/// </summary>
public class IProgressCallback
{		
		
		private class CropedValues
		{
			public float m_Min;
			
			public float m_Max;
			
			public CropedValues(float fmin, float fmax)
			{
				m_Min = fmin;
				m_Max = fmax;
				
			}
		}
		
		public string DisplayString;
		
		public IProgressCallback()
		{
			CropedValues cropValue = new CropedValues(0, 1);
			_CropedValues.Add(cropValue);
		}
		~IProgressCallback()
		{
		
		}
		
		/// <summary>
		/// An empty virtual hook for subclasses to receive progress values.
		/// </summary>
		public virtual void Progress(float progressvalue)
		{
		
		}

		public float GetCropedValue(float Value)
		{
			// The stack is empty only after the initial range has been popped, and then every
			// value maps to 0.
			if(_CropedValues.Count <= 0)
			{
				return 0;
			}
			else
			{
				CropedValues cropValue = _CropedValues[_CropedValues.Count - 1];
				
				return Value * (cropValue.m_Max - cropValue.m_Min) + cropValue.m_Min;
			}
		}
		
		public void PushCropedValues(float fmin, float fmax)
		{
			// Both bounds are mapped through the current top range, so the new range nests inside
			// it.
			CropedValues croper = new CropedValues(GetCropedValue(fmin), GetCropedValue(fmax));
			
			_CropedValues.Add(croper);
		}
		
		public void PopCropedValues()
		{
			if(_CropedValues.Count <= 0)
			{
				return;
			}
			
			int back = _CropedValues.Count - 1;
			
			_CropedValues.RemoveAt(back);
		}
	
	
	
	private System.Collections.Generic.List<CropedValues> _CropedValues = 
			new System.Collections.Generic.List<CropedValues>();
			
}
}
