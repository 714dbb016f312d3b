using System;

namespace ZenraLix
{
    /// <summary>
    /// The login service's ticket for the game server, given as "ADDR|KEY|USERID" in hexadecimal.
    /// </summary>
    public class LoginCookie
    {
        public uint m_UserAddr;
        public uint m_UserKey;
        public uint UserID;

        public LoginCookie(string cookie)
        {
            string[] parts = cookie.Split('|');
            m_UserAddr = Convert.ToUInt32(parts[0], 16);
            m_UserKey = Convert.ToUInt32(parts[1], 16);
            UserID = Convert.ToUInt32(parts[2], 16);
        }

        public void Serial(ref BitMemStream msg)
        {
            msg.Serial(ref m_UserAddr);
            msg.Serial(ref m_UserKey);
            msg.Serial(ref UserID);
        }
    }
}
