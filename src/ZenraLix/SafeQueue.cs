namespace ZenraLix
{
    /// <summary>
    /// Fixed-size queue of message streams shared by the socket threads and the main thread. One
    /// slot stays empty, so a queue of size n holds n - 1.
    /// </summary>
    public class SafeQueue
    {
        private BitMemStream[] _ObjectArray;
        private int _Head;
        private int _Tail;

        public SafeQueue(int size)
        {
            _ObjectArray = new BitMemStream[size];
        }

        public bool Push(BitMemStream obj)
        {
            lock (this)
            {
                int next = (_Tail + 1) % _ObjectArray.Length;
                if (next == _Head)
                {
                    return false;
                }
                _ObjectArray[_Tail] = obj;
                _Tail = next;
                return true;
            }
        }

        public bool Pop(ref BitMemStream obj)
        {
            lock (this)
            {
                if (_Head == _Tail)
                {
                    return false;
                }
                obj = _ObjectArray[_Head];
                _ObjectArray[_Head] = null;
                _Head = (_Head + 1) % _ObjectArray.Length;
                return true;
            }
        }
    }
}
