/*
 * Runs one TCP client connection over SocketAsyncEventArgs, splitting work between socket callback
 * threads and a caller that polls UpdateConnection. Outgoing BitMemStreams go into _SendQueue and
 * are sent one at a time by the chain SendWork → SendNow → ProcessSend → SendWork. Incoming bytes
 * are framed by a 4-byte network-order length prefix, and each whole body is pushed onto
 * _RecvQueue for UpdateConnection to hand to OnNewMessage. Connect and disconnect results reach
 * the polling thread as flags set by InformConnected and InformDisconnected. Three
 * ManualResetEvents are reset while an operation chain is running, and CloseAndJoin waits on them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace ZenraLix
{
    public class AsyncConnection
    {
        /// <summary>
        /// Capacity of _SendQueue and _RecvQueue; once 60 messages are waiting, SendSockMsg fails
        /// and RecvCallback waits.
        /// </summary>
        const int 			QUEUE_SIZE = 60;
        /// <summary>
        /// Capacity of the pool of reusable receive streams used by GetRecvMsg and ReturnRecvMsg.
        /// </summary>
        const int 			RECV_QUEUE_CACHE_SIZE = 20;
        /// <summary>
        /// Capacity of the pool of reusable send streams used by GetSendMsg and ReturnSendMsg.
        /// </summary>
        const int 			SEND_QUEUE_CACHE_SIZE = 10;
        /// <summary>
        /// Starting size of _RecvBuffer; RecvCallback replaces the buffer with a larger one when a
        /// frame needs more room.
        /// </summary>
        const int 			BUF_SIZE = 10240;
        const int 			DEFAULT_TIMEOUT = 3000;
        private SafeQueue 		_SendQueue;
        private SafeQueue 		_RecvQueue;
        private SafeQueue 		_TmpRecvQueue;
        private SafeQueue 		_TmpSendQueue;
		/// <summary>
		/// The single message in flight; one send is outstanding at a time, so ProcessSend returns
		/// this stream to the pool.
		/// </summary>
		private BitMemStream    _LastSendMsg;
        protected int	    _TotalSendLength;
        protected int	    _TotalRecvLength;
        protected Socket    _Socket;
        private NetState    _NetState;

        /// <summary>
        /// Each event starts signalled, meaning no connect, send or receive chain is running; it is
        /// reset when a chain starts and set when the chain ends.
        /// </summary>
        ManualResetEvent	m_MResetEventConn = new ManualResetEvent(true);
        ManualResetEvent 	m_MResetEventSend = new ManualResetEvent(true);
        ManualResetEvent 	m_MResetEventRecv = new ManualResetEvent(true);

        byte[] 				_RecvBuffer = new byte[BUF_SIZE];
        /// <summary>
        /// Receive framing state: the offset where the next bytes land, how many bytes the current
        /// header or body still needs, and which of the two is being read.
        /// </summary>
        int 				_BufferPos;
        int 				_BytesRemaining = 4;
        bool 				_IsReadingSize = true;
        const int 			SIZE_HEADER = 4;
        /// <summary>
        /// Flags set on socket threads and consumed by UpdateConnection, so the virtual callbacks
        /// run on the polling thread.
        /// </summary>
        bool                m_InformConnection;
        bool                m_InformDisconnection;
        NetState            m_InformState;

        SocketAsyncEventArgs _EventArgConnect;
        SocketAsyncEventArgs _EventArgSend;
        SocketAsyncEventArgs _EventArgRecv;

        public AsyncConnection()
        {
            _SendQueue = new SafeQueue(QUEUE_SIZE);
            _RecvQueue = new SafeQueue(QUEUE_SIZE);
            _TmpRecvQueue = new SafeQueue(RECV_QUEUE_CACHE_SIZE);
            _TmpSendQueue = new SafeQueue(SEND_QUEUE_CACHE_SIZE);
        }

        public bool IsConnected()
        {
            return _Socket != null ? _Socket.Connected : false;
        }

        public void InitConnection()
        {
            _BytesRemaining = 4;
            _BufferPos = 0;
            _IsReadingSize = true;
            _TotalSendLength = 0;
            _TotalRecvLength = 0;

            _NetState = NetState.State_Connected;

            m_InformConnection = false;
            m_InformDisconnection = false;
            m_InformState = NetState.NS_Null;
        }

        public int GetTotalRecvLength()
        {
            return _TotalRecvLength;
        }

        public int GetTotalSendLength()
        {
            return _TotalSendLength;
        }

        protected virtual void OnConnectedServer()
        { }

        protected virtual void OnConnectedServerFailed()
        { }

        protected virtual void OnDisconnected(NetState state)
        { }

        protected virtual int OnNewMessage(ref BitMemStream msgin)
        {
            return 0;
        }

        /// <summary>
        /// Called repeatedly by the owner's loop. A pending connect notice takes precedence and
        /// returns true without draining messages; a pending disconnect returns false; otherwise
        /// every queued message is passed to OnNewMessage and then recycled.
        /// </summary>
        protected bool UpdateConnection()
        {
            if (m_InformConnection)
            {
                OnConnectedServer();
                m_InformConnection = false;

                // try to send waiting messages
                m_MResetEventSend.Reset();
                m_MResetEventRecv.Reset();
                SendWork();
                RecvWork();
                return true;
            }
            else if (m_InformDisconnection)
            {
                // Locks together with InformDisconnected, so the flag and m_InformState are read
                // as the pair that was written.
                lock (this)
                {
                    m_InformDisconnection = false;

                    // A failed connect is reported only while the connection is still in the state
                    // BeginConnectServer set; a drop is handled only after a successful connect.
                    if (    _NetState == NetState.State_Initialized
                        &&  m_InformState == NetState.State_ConnectFailed)
                    {
                        _NetState = m_InformState;
                        OnConnectedServerFailed();
                        m_InformState = NetState.NS_Null;
                    }
                    else if (_NetState == NetState.State_Connected)
                    {
                        Disconnected(m_InformState);
                    }
                    return false;
                }
            }
            BitMemStream msg;
            while (GetOneMessage(out msg))
            {
                OnNewMessage(ref msg);
                ReturnRecvMsg(msg);
            }
            return true;
        }

        /// <summary>
        /// The state argument is ignored; only the flag is raised for UpdateConnection.
        /// </summary>
        public void InformConnected(NetState state)
        {
            m_InformConnection = true;
        }

        public void InformDisconnected(NetState state)
        {
            lock (this)
            {
                m_InformDisconnection = true;
                m_InformState = state;
            }
        }

        /// <summary>
        /// Returns true once the connect has been started, not when it succeeds; the result arrives
        /// later through UpdateConnection. IPAddress.Parse accepts only an address literal, so a
        /// host name throws and is treated as a failed connect.
        /// </summary>
        public bool BeginConnectServer(string hostname, int port, bool quiet = false)
        {
            _NetState = NetState.State_Initialized;
            m_MResetEventConn.Reset();
            try
            {

                _Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                _EventArgConnect = new SocketAsyncEventArgs();
                _EventArgConnect.Completed += new EventHandler<SocketAsyncEventArgs>(ProcessConnect);
                _EventArgConnect.RemoteEndPoint = new IPEndPoint(IPAddress.Parse(hostname), port);
                _EventArgConnect.UserToken = this;

                // When ConnectAsync completes synchronously, the Completed event is not raised, so
                // the handler is called directly.
                if (!_Socket.ConnectAsync(_EventArgConnect))
                {
                    ProcessConnect(null, _EventArgConnect);
                }
            }
            catch (Exception e)
            {
                m_MResetEventConn.Set();
                // With quiet set, a failure is returned to the caller only and no disconnect
                // notice is queued.
                if (quiet)
                    return false;

                InformDisconnected(NetState.State_ConnectFailed);
                return false;
            }

            return true;
        }

        private static void ProcessConnect(object sender, SocketAsyncEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.LastOperation != SocketAsyncOperation.Connect)
            {
                return;
            }

            AsyncConnection asyncConn = e.UserToken as AsyncConnection;

            // InitConnection resets the framing state and counters before the connected flag is
            // raised, so the first RecvWork starts with a fresh header read.
            if (e.SocketError == SocketError.Success)
            {
                asyncConn.InitConnection();
                Socket s = asyncConn._Socket;
                s.NoDelay = true;

                asyncConn.InformConnected(NetState.State_Connected);
            }
            else
            {
                asyncConn.InformDisconnected(NetState.State_ConnectFailed);
            }

            // Set on both outcomes, which releases any CloseAndJoin waiting on the connect.
            asyncConn.m_MResetEventConn.Set();
        }

        private static void ProcessRecv(object sender, SocketAsyncEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.LastOperation != SocketAsyncOperation.Receive)
            {
                return;
            }

            AsyncConnection asyncConn = e.UserToken as AsyncConnection;

            if (e.SocketError == SocketError.Success)
            {
                int bytesRead = e.BytesTransferred;
                // A true result means the next receive is already posted, so the receive event
                // stays reset.
                if (asyncConn.RecvCallback(bytesRead))
                {
                    return;
                }
            }

            asyncConn.InformDisconnected(NetState.State_DisconRecvErr2);
            asyncConn.m_MResetEventRecv.Set();
        }

        private static void ProcessSend(object sender, SocketAsyncEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.LastOperation != SocketAsyncOperation.Send)
            {
                return;
            }

            AsyncConnection asyncConn = e.UserToken as AsyncConnection;

            // The sent stream goes back to the pool before the error check, so it is recycled
            // whether the send succeeded or failed.
            asyncConn.ReturnLastSendMsg();

            if (e.SocketError == SocketError.Success)
            {
                // On success the chain continues by waiting for and sending the next queued
                // message.
                asyncConn.SendWork();
            }
            else
            {
                asyncConn.InformDisconnected(NetState.State_DisconSendErr2);
                asyncConn.m_MResetEventSend.Set();
            }
        }

        public void Disconnected(NetState state)
        {
            // Returns early when _NetState's enum value is above State_Connected, so a connection
            // already marked with a later state is not torn down again here.
            if (_NetState > NetState.State_Connected)
                return;
            _NetState = state;
            CloseAndJoin();
            ResetCacheQueue();
            OnDisconnected(_NetState);

        }

        /// <summary>
        /// Unlike Disconnected, this tears down without calling OnDisconnected and without checking
        /// the current state.
        /// </summary>
        public virtual void DisconnectServer(int reason)
        {
            _NetState = NetState.State_ClientClose;
            CloseAndJoin();

            ResetCacheQueue();
        }

        /// <summary>
        /// Moves undelivered outgoing and incoming messages into the reuse pools; the Push results
        /// are not checked, so streams beyond pool capacity are not kept.
        /// </summary>
        protected void  ResetCacheQueue()
        {
	        BitMemStream        msg = null;		

	        while (_SendQueue.Pop(ref msg))
	        {
		        _TmpSendQueue.Push(msg);
	        }

	        while (_RecvQueue.Pop(ref msg))
	        {
		        _TmpRecvQueue.Push(msg);
	        }	
        }

        /// <summary>
        /// Closing the socket makes pending operations complete with errors, which sets their
        /// events. Clearing _EventArgConnect before the waits is what makes SendWork's polling loop
        /// exit and set the send event; without it the send wait would not return.
        /// </summary>
        public void CloseAndJoin()
        {
            if (_Socket != null)
            {
                if (_Socket.Connected)
                {
                    _Socket.Shutdown(SocketShutdown.Both);
                }
                _Socket.Close();
                _Socket = null;
            }

            if (_EventArgConnect != null)
            {
                _EventArgConnect = null;
            }

            #region 等待各线程的结束

            m_MResetEventConn.WaitOne();
            m_MResetEventSend.WaitOne();
            m_MResetEventRecv.WaitOne();

            #endregion

            if (_EventArgSend != null)
            {
                _EventArgSend = null;
            }

            if (_EventArgRecv != null)
            {
                _EventArgRecv = null;
            }
        }

        /// <summary>
        /// Only queues the message; the send chain picks it up later. Returns false with no socket,
        /// a null message, or a full queue.
        /// </summary>
        public bool SendSockMsg(BitMemStream msg)
        {
            if (_Socket == null)
            {
                return false;
            }

	        if(  msg == null)
	        {		
		        return false;
	        }
    			
	        if (!_SendQueue.Push(msg) )
	        {				
		        return false;
	        }
	        return true;
        }

        /// <summary>
        /// Sends a 4-byte header plus msg.Length() body bytes from the start of Buffer(), after
        /// FixMsg. If CloseAndJoin has already cleared _EventArgConnect, reading its RemoteEndPoint
        /// throws, and the catch reports State_DisconSendErr1.
        /// </summary>
        public bool SendNow(BitMemStream msg)
	    {
            if (_Socket == null || _NetState != NetState.State_Connected || !_Socket.Connected)
            {
                // Setting the event ends the send chain here, since no ProcessSend will follow.
                m_MResetEventSend.Set();
                return false;
            }

		    try
            {
                _LastSendMsg = msg;

                msg.FixMsg();
                byte[] buffer = msg.Buffer();
                int bufferLength = (int)msg.Length() + SIZE_HEADER;

                _EventArgSend = new SocketAsyncEventArgs();
                _EventArgSend.Completed += new EventHandler<SocketAsyncEventArgs>(ProcessSend);
                _EventArgSend.RemoteEndPoint = _EventArgConnect.RemoteEndPoint;
                _EventArgSend.UserToken = this;
                _EventArgSend.SetBuffer(buffer, 0, bufferLength);

                if (!_Socket.SendAsync(_EventArgSend))
                {
                    SocketAsyncEventArgs args = _EventArgSend;
                    // A synchronous completion is queued on the thread pool rather than handled
                    // inline, so ProcessSend → SendWork → SendNow does not nest on this stack.
                    ThreadPool.QueueUserWorkItem(delegate { ProcessSend(null, args); });
                }

                // Statistics only: a 100-byte body gives bufferLength 104, so 104 + 40 = 144 is
                // added.
                _TotalSendLength += bufferLength + SIZE_HEADER * 10;	// for stat
            }
            catch (Exception e)
            {
                InformDisconnected(NetState.State_DisconSendErr1);
                m_MResetEventSend.Set();
                return false;
            }

		    return true;
	    }

        public bool GetOneMessage(out BitMemStream msg)
        {
            msg = null;
            return _RecvQueue.Pop(ref msg);
        }

        /// <summary>
        /// Posts a receive for exactly the bytes the current header or body still needs, placed at
        /// _BufferPos; e.g. after 3 of 4 header bytes it asks for 1 byte at offset 3.
        /// </summary>
        private bool RecvWork()
        {
            try
            {
                _EventArgRecv = new SocketAsyncEventArgs();
                _EventArgRecv.Completed += new EventHandler<SocketAsyncEventArgs>(ProcessRecv);
                _EventArgRecv.UserToken = this;
                _EventArgRecv.SetBuffer(_RecvBuffer, _BufferPos, _BytesRemaining);

                if (!_Socket.ReceiveAsync(_EventArgRecv))
                {
                    ClientCommon.Log("=== recv quick");
                    SocketAsyncEventArgs args = _EventArgRecv;
                    ThreadPool.QueueUserWorkItem(delegate { ProcessRecv(null, args); });
                }
            }
            catch (Exception e)
            {
                InformDisconnected(NetState.State_DisconRecvErr1);
                m_MResetEventRecv.Set();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls the send queue every 2 ms on the calling thread; it stops only when a message
        /// arrives or CloseAndJoin has cleared _EventArgConnect.
        /// </summary>
        private bool SendWork()
        {
            BitMemStream tmpMsg = null;

            while (true)
            {
                if (_EventArgConnect == null)
                {
                    m_MResetEventSend.Set();
                    return false;
                }

                if (_SendQueue.Pop(ref tmpMsg) && tmpMsg != null)
                {
                    break;
                }

                Thread.Sleep(2);
            }

            SendNow(tmpMsg);

            return true;
        }

        public BitMemStream GetSendMsg()
        {
            BitMemStream msg = null;
            // A reused stream is reset and switched so that IsReading ends up false before being
            // returned.
            if (_TmpSendQueue.Pop(ref msg))
            {
                msg.Reset();
                if (msg.IsReading)
                {
                    msg.Invert();
                }
            }
            else
            {
                msg = new BitMemStream(false);
            }

            return msg;
        }

        /// <summary>
        /// 从缓存中拿出一个BitMemStream用于接收消息(初始化时为Writing状态)
        /// </summary>
        /// <returns></returns>
        public BitMemStream GetRecvMsg()
        {
            BitMemStream msg = null;
            if (_TmpRecvQueue.Pop(ref msg))
            {
                msg.Reset();
                //最开始分配时为Writing状态
                if (!msg.IsReading)
                {
                    msg.Invert();
                }
            }
            else
            {
                msg = new BitMemStream(true);
            }

            return msg;
        }

        /// <summary>
        /// 发送完成后将BitMemStream回收利用
        /// </summary>
        /// <param name="msg"></param>
        public void ReturnSendMsg(BitMemStream msg)
        {
            _TmpSendQueue.Push(msg);
            msg = null;
        }

        /// <summary>
        /// 接收完成后将BitMemStream回收利用
        /// </summary>
        /// <param name="msg"></param>
        public void ReturnRecvMsg(BitMemStream msg)
        {
            _TmpRecvQueue.Push(msg);
            msg = null;
        }

        public void ReturnLastSendMsg()
        {
            ReturnSendMsg(_LastSendMsg);
        }

        /// <summary>
        /// 接收消息完成
        /// </summary>
        /// <param name="bytesRead"></param>
        /// <returns></returns>
        public bool RecvCallback(int bytesRead)
        {
            if (bytesRead == 0)
            {
                return false;
            }

            try
            {
                _BufferPos += bytesRead;
                _BytesRemaining -= bytesRead;

                if (_BytesRemaining == 0)
                {
                    if (_IsReadingSize)
                    {
                        // Header complete: the 4 bytes are a big-endian body length, e.g. 00 00 00
                        // 0A gives 10, and the body is then read from offset 0.
                        _BytesRemaining = BitConverter.ToInt32(_RecvBuffer, 0);
                        _BytesRemaining = IPAddress.NetworkToHostOrder(_BytesRemaining);
                        _BufferPos = 0;
                        _IsReadingSize = false;

                        //更新缓冲区大小
                        if (_BytesRemaining > _RecvBuffer.Length)
                        {
                            _RecvBuffer = new byte[_BytesRemaining];
                        }
                    }
                    else
                    {
                        BitMemStream msg = GetRecvMsg();

                        // _BufferPos now equals the body length, so exactly one message's bytes
                        // are copied into the stream.
                        msg.LoadBytes(_RecvBuffer, 0, _BufferPos);
                        // A full queue waits for the main thread to take messages while the socket lasts.
                        while (!_RecvQueue.Push(msg) && _Socket != null)
                        {
                            Thread.Sleep(1);
                        }

                        _IsReadingSize = true;
                        _BytesRemaining = 4;
                        _BufferPos = 0;
                    }
                }

                // Statistics only: each receive adds its byte count plus 40, e.g. 4 header bytes
                // add 44.
                _TotalRecvLength += bytesRead + SIZE_HEADER * 10;

                RecvWork();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
