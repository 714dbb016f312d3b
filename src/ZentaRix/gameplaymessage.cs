/*
 * Wraps one protobuf payload in an id-and-sequence envelope and hands it to the net manager. Send
 * clears the reused buffer, stores the id, increments a counter shared by every instance,
 * serializes the payload and sends; SerialTo writes id, sequence and buffer in that order.
 */
using System;
using System.IO;
using ProtoBuf;
using FenteDex;
using ZenraLix;

namespace ZentaRix
{
    public class GameplayMessage
    {
        private static UInt32 m_SequenceNo = 0;

        private UInt32 m_MessageId = 0;
        private MemoryStream m_DataBox = new MemoryStream();

        public void SerialTo(ref BitMemStream s)
        {
            s.Serial(ref m_MessageId);
            s.Serial(ref m_SequenceNo);
            s.Serial(ref m_DataBox);
        }

        public bool Send<T>(EDalrotecMessageId id, T pb) where T : class
        {
            m_DataBox.SetLength(0);

            m_MessageId = (UInt32)id;
            m_SequenceNo++;

            Serializer.Serialize<T>(m_DataBox, pb);

            Singleton<GameClient>.GetInstance().GetNetManager().SendProtoMessage(this);
            return true;
        }
        /// <summary>
        /// Sends the envelope with an empty buffer, still advancing the shared counter.
        /// </summary>
        public bool Send(EDalrotecMessageId id)
        {
            m_DataBox.SetLength(0);

            m_MessageId = (UInt32)id;
            m_SequenceNo++;
            Singleton<GameClient>.GetInstance().GetNetManager().SendProtoMessage(this);
            return true;
        }
    }
}
