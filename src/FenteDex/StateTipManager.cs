/*
 * Keeps templates read from the tip XML and a live list of the tips currently shown. ChangeState
 * creates a live tip by copying the template that matches its type and status and adding a table
 * id. It removes a tip by type, status and id, and posts GEStateTipChange only when the list
 * actually changes. New mail turns into a Mail tip through the GEMailAdd handler, which is
 * registered in Init and removed in Clear.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;

namespace FenteDex
{
    /// <summary>
    /// 状态提示（UIStateTipPanel的按钮）：活动开启、匹配中、新邮件等。配置state_tip_&lt;lang&gt;.xml给每种类型和状态的显示和点击：
    /// &lt;StateTips&gt;&lt;Tip Type="MultiActivity" Status="Open" Desc="" Atlas="" Sprite="" Event="事件id:参数,…" ClickEffectHide="1" ClickRemove="1"/&gt;&lt;/StateTips&gt;
    /// 状态改变时发GEStateTipChange。
    /// </summary>
    public class StateTipManager : Singleton<StateTipManager>
    {
        /// <summary>
        /// Serves both as a template in mConfigs, where mSheetId stays 0, and as a live tip in
        /// mStates.
        /// </summary>
        public class StateElement
        {
            public StateTipType mType;
            public StateTipStatus mStatus;
            public uint mSheetId;
            public string mDescription;
            public string mAtlas;
            public string mSprite;
            public string mEvent;
            public bool mClickEffectHide;
            public bool mClickStateRemove;

            /// <summary>
            /// A shallow member copy, so a live tip starts with every field of its template.
            /// </summary>
            public StateElement Copy()
            {
                return (StateElement)MemberwiseClone();
            }
        }

        /// <summary>
        /// mConfigs holds the templates from LoadConfig, and mStates holds the tips shown, at most
        /// one for each type, status and table id.
        /// </summary>
        private List<StateElement> mConfigs = new List<StateElement>();
        private List<StateElement> mStates = new List<StateElement>();

        public void Init()
        {
            Reset();
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMailAdd, OnMailAdd);
        }

        public void Clear()
        {
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMailAdd, OnMailAdd);
            Reset();
        }

        /// <summary>
        /// Posts the change event even when the list was already empty, so the panel always
        /// refreshes.
        /// </summary>
        public void Reset()
        {
            mStates.Clear();
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEStateTipChange);
        }

        public void LoadConfig(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            mConfigs.Clear();
            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Tip"))
            {
                StateElement cfg = new StateElement();
                cfg.mType = (StateTipType)Enum.Parse(typeof(StateTipType), e.GetAttribute("Type"));
                // A tip with no Status attribute gets Unknown, which is the status the mail tips
                // use. An unknown Type or Status name makes Enum.Parse throw.
                cfg.mStatus = e.HasAttribute("Status") ? (StateTipStatus)Enum.Parse(typeof(StateTipStatus), e.GetAttribute("Status")) : StateTipStatus.Unknown;
                cfg.mDescription = e.GetAttribute("Desc");
                cfg.mAtlas = e.GetAttribute("Atlas");
                cfg.mSprite = e.GetAttribute("Sprite");
                cfg.mEvent = e.GetAttribute("Event");
                // Only "1" turns these flags on; any other value, or none, leaves them off.
                cfg.mClickEffectHide = e.GetAttribute("ClickEffectHide") == "1";
                cfg.mClickStateRemove = e.GetAttribute("ClickRemove") == "1";
                mConfigs.Add(cfg);
            }
        }

        //加上或去掉一个提示；同类型、状态、表id的提示只有一个，没有配置的类型不显示
        public void ChangeState(bool add, StateTipType type, StateTipStatus status, uint sheetId)
        {
            // Matches on type, status and table id together.
            StateElement se = mStates.Find(delegate(StateElement s) { return s.mType == type && s.mStatus == status && s.mSheetId == sheetId; });
            // Adding a tip that is already there, or removing one that is not, does nothing and
            // posts no event.
            if (add == (se != null))
            {
                return;
            }
            if (add)
            {
                // The template is found by type and status only, so every table id of one activity
                // shares the same display.
                StateElement cfg = mConfigs.Find(delegate(StateElement c) { return c.mType == type && c.mStatus == status; });
                if (cfg == null)
                {
                    // A type and status with no template is never shown, and the event is not
                    // posted.
                    return;
                }
                se = cfg.Copy();
                // The id is set on the copy, so the template keeps 0. For example, adding
                // (MultiActivity, Open, 5) and then (MultiActivity, Open, 7) gives two live tips.
                se.mSheetId = sheetId;
                mStates.Add(se);
            }
            else
            {
                mStates.Remove(se);
            }
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEStateTipChange);
        }

        //该活动是否有提示（已开启）
        public bool CheckActivity(uint sheetId)
        {
            // True for any non-mail tip with this table id, whatever its status.
            return mStates.Exists(delegate(StateElement s) { return s.mSheetId == sheetId && s.mType != StateTipType.Mail; });
        }

        public void OmRemoveMailState()
        {
            // Mail tips always use Unknown status and id 0, matching how OnMailAdd adds them.
            ChangeState(false, StateTipType.Mail, StateTipStatus.Unknown, 0);
        }

        public List<StateElement> GetStateTipList()
        {
            // Returns the live list itself; callers should not change it.
            return mStates;
        }

        private void OnMailAdd(ClientEvent eve)
        {
            // Several new mails still make only one tip, because a second add finds the existing
            // one.
            ChangeState(true, StateTipType.Mail, StateTipStatus.Unknown, 0);
        }
    }
}
