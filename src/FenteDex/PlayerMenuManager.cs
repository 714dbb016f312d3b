/*
 * Turns the menu XML into a list of entries sorted by Slot and holds the player the menu was
 * opened on. Callers fill the public player fields and wipe them with Clear; Init only calls
 * Clear. IsFriend and CharSummary hold nothing themselves and ask FriendManager and GameClient on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;

namespace FenteDex
{
    /// <summary>
    /// 玩家菜单（FM_FunctionMenu）：菜单项配置（menu_function.xml）和当前点中的玩家。
    /// &lt;Menus&gt;&lt;Menu Slot="0" Function="静态字符串键" Atlas="" Sprite1="" Sprite2="" Type="PrivateChat"/&gt;&lt;/Menus&gt;
    /// </summary>
    public class PlayerMenuManager : Singleton<PlayerMenuManager>
    {
        /// <summary>
        /// Replaced as a whole on each LoadPlayMenuConfig and kept in ascending Slot order.
        /// </summary>
        private List<PlayMenuInfo> mMenuInfos = new List<PlayMenuInfo>();

        /// <summary>
        /// The clicked player's fields are public and are written from outside; nothing in this
        /// class fills them.
        /// </summary>
        public UInt64 PlayerId;
        public string PlayerName;
        public uint ShortId;
        public ushort TeamId;
        public string ChatTiTle;

        /// <summary>
        /// Recomputed on each read from the current PlayerId, so it follows changes to the friend
        /// list without a refresh.
        /// </summary>
        public bool IsFriend
        {
            get { return Singleton<FriendManager>.GetInstance().IsFriend(PlayerId); }
        }

        //自己的角色
        public CharSummary CharSummary
        {
            // The user's own selected character, not the clicked player.
            get { return Singleton<GameClient>.GetInstance().GetSelectChar(); }
        }

        public void Init()
        {
            Clear();
        }

        public void Clear()
        {
            PlayerId = 0;
            PlayerName = string.Empty;
            ShortId = 0;
            // TeamId resets to ushort.MaxValue rather than 0, so a cleared value never equals team
            // 0.
            TeamId = ushort.MaxValue;
            ChatTiTle = string.Empty;
        }

        /// <summary>
        /// Clears the old entries before parsing, so each call replaces the list. A parse error
        /// throws partway through and leaves only the entries read so far.
        /// </summary>
        public void LoadPlayMenuConfig(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            mMenuInfos.Clear();
            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Menu"))
            {
                PlayMenuInfo info = new PlayMenuInfo();
                // A missing Slot attribute reads as an empty string, which int.Parse rejects with
                // an exception.
                info.Slot = int.Parse(e.GetAttribute("Slot"));
                info.FunctionStr = e.GetAttribute("Function");
                info.Atlas = e.GetAttribute("Atlas");
                info.Sprite1 = e.GetAttribute("Sprite1");
                info.Sprite2 = e.GetAttribute("Sprite2");
                // Type must match a TClickMenu member name exactly; any other value makes
                // Enum.Parse throw.
                info.Type = (TClickMenu)Enum.Parse(typeof(TClickMenu), e.GetAttribute("Type"));
                mMenuInfos.Add(info);
            }
            // Sorting by Slot makes the list order follow Slot and not the order in the file, so
            // Slot values 2, 0, 1 come out as 0, 1, 2. Equal slots have no guaranteed order.
            mMenuInfos.Sort(delegate(PlayMenuInfo a, PlayMenuInfo b) { return a.Slot.CompareTo(b.Slot); });
        }

        public List<PlayMenuInfo> GetMenuInfo()
        {
            // Returns the stored list itself, so a caller that changes it changes the menu for
            // everyone.
            return mMenuInfos;
        }

        public uint GetShortId()
        {
            return ShortId;
        }

        //菜单项前的图标（富文本）
        public string GetIconString(string atlas, string sprite)
        {
            // An icon needs both parts; if either is missing, the entry gets no icon text.
            if (string.IsNullOrEmpty(atlas) || string.IsNullOrEmpty(sprite))
            {
                return string.Empty;
            }
            return string.Format("<I=1,30,30>#{0}:{1}</I>", atlas, sprite);
        }
    }
}
