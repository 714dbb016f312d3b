/*
 * Carries an opaque byte buffer as an action. Pack and Unpack serialize _Buffer as one field, and
 * Get exposes it. Execute passes it by reference to the one static callback set through
 * SetDelegate, which every instance shares.
 */
using System;
using System.IO;

namespace ZenraLix
{
    public class ActionRpc : Action
	{
		MemoryStream _Buffer = new MemoryStream();
		public ActionRpc():base((int)EActionType.AT_RPC)
		{ }
		
		// 为了实现C#调用C++的服务器的请求而创立的
		public delegate System.IO.MemoryStream RpcDelegate(ref MemoryStream to);
		static RpcDelegate	_callback = null;

		public static void	SetDelegate(RpcDelegate callback)
		{ _callback = callback; }

		public void	Execute()
		{			
			// Passed by ref, so the callback can replace _Buffer. Its returned stream is dropped.
			_callback(ref _Buffer);
		}
		override public uint Size()
		{
			return 0;
		}
		override public void Reset()
		{ }
		public static Action	create()
		{
			return new ActionRpc();
		}
		override public void Pack(ref BitMemStream to)
		{
			to.Serial(ref _Buffer);
		}
		override public void Unpack(ref BitMemStream from)
		{			
			from.Serial(ref _Buffer);
		}
		public MemoryStream Get()
		{
			return _Buffer;
		}
	}

}
