/*
 * Handles xiuxian line and point level-ups, cooldown clearing and the info refresh. Inbound
 * handlers read a leading result byte and switch on it. Failure codes show a localized message;
 * success codes read extra fields, update XiuxianManager and raise a client event. Outbound
 * methods reset the shared MsgClient.mOutMsg buffer, write a named header and at most one level
 * byte. XiuxianManager.cutdownTime is the shared cooldown state: the info message sets it, a
 * successful clear zeroes it and a successful point level-up adds to it.
 */
using FenteDex;

namespace T3MsgHandle
{
    class MsgXiuxian : MsgSuperFather
    {
        public MsgXiuxian()
        {
        }

        public override void RegisterMessageHandler()
        {
            AddMessageHandler("XIUXIAN:SEND_LINE_RESULT", ImpluseGetLineLevelStatus);
            AddMessageHandler("XIUXIAN:SEND_POINT_RESULT", ImpulseGetPointLevelStatus);
            AddMessageHandler("XIUXIAN:SEND_XIUXIAN_INFO", ImpulseGetXiuxianInfo);
            AddMessageHandler("XIUXIAN:SEND_CLEAR_NEED_MONEY", ImpluseGetClearNeedMoney);
            AddMessageHandler("XIUXIAN:SEND_RESULT_OF_CLEAR", ImpluseGetResultOfClearCD);
        }

        /// <summary>
        /// Result 0 shows the not-enough message. Result 1 zeroes the cooldown before showing
        /// success. Any other byte is ignored and nothing is shown.
        /// </summary>
        public static void ImpluseGetResultOfClearCD(ref ZenraLix.BitMemStream impluse)
        {
            byte result = 0;

            impluse.Serial(ref result);

            switch (result)
            {
                case 0:
                    // This path fills MsgPanelManager's type and text and then opens
                    // PBB_BulletinBoard, unlike the MessageCodeMgr calls used by the point
                    // handler.
                    Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_lanzuan_not_enough");

                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
                    break;
                case 1:
                    Singleton<XiuxianManager>.GetInstance().cutdownTime = 0;
                    Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ClearCDSuccess");

                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// XiuxianManager.getClearCDNeedMoney reads the whole body of this message.
        /// </summary>
        public static void ImpluseGetClearNeedMoney(ref ZenraLix.BitMemStream impluse)
        {
            Singleton<XiuxianManager>.GetInstance().getClearCDNeedMoney(ref impluse);
        }

        /// <summary>
        /// Codes 0 to 3 are failures that carry only the result byte. Code 4 is success and is
        /// followed by one more byte. Other codes are ignored.
        /// </summary>
        public static void ImpluseGetLineLevelStatus(ref ZenraLix.BitMemStream impluse)
        {
            byte result = 0;

            impluse.Serial(ref result);

            switch (result)
            {
                case 0:
                    Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_money_not_enough");

                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
                    break;
                case 1:
                    Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_zhenqi_not_enough");

                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
                    break;
                case 2:
                    Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_item_not_enough");

                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
                    break;
                case 3:
                    Singleton<MsgPanelManager>.GetInstance().msgType = Common.TMsgType.MsgString;
                    Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("xiuxian_point_not_full");

                    GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
                    break;
                case 4:
                    // The extra byte is read only on success. It is cast to TXiuxianLevel and
                    // applied through lineLevelUp before GEXIUXIANLINEUPOK is added, so the level
                    // is already updated when the event is queued.
                    byte temp = 0;
                    impluse.Serial(ref temp);
                    #region locale
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("XIUXIAN_LINE_UP_SUCCESS");
                    Singleton<XiuxianManager>.GetInstance().lineLevelUp((TXiuxianLevel)(temp));
                    RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEXIUXIANLINEUPOK);
                    #endregion
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike the line handler, success here is code 3 and code 4 is a failure. The case labels
        /// are out of numeric order, so check them by value when editing.
        /// </summary>
        public static void ImpulseGetPointLevelStatus(ref ZenraLix.BitMemStream impluse)
        {
            byte result = 0;
            impluse.Serial(ref result);

            switch (result)
            {
                case 0:
                    #region locale
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("XIUXIAN_STUDY_FAILED_BECAUSEOF_MONEY");
                    #endregion
                    break;
                case 1:
                    #region locale
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("XIUXIAN_STUDY_FAILED_BECAUSEOF_ZHENQI");
                    #endregion
                    break;
                case 2:
                    #region locale
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("XIUXIAN_STUDY_FAILED_NEED_LEVELUP");
                    #endregion
                    break;
                case 4:
                    #region locale
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("XIUXIAN_STUDY_FAILED_TIMELIMIT");
                    #endregion
                    break;
                // Success carries a level byte and then a time value, read in that order.
                case 3:
                    uint time = 0;
                    byte xiuxianLevel = 0;
                    impluse.Serial(ref xiuxianLevel);
                    impluse.Serial(ref time);
                    #region locale
                    FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("XIUXIAN_POINT_UP_SUCCESS");
                    Singleton<XiuxianManager>.GetInstance().pointLevelUp(xiuxianLevel);
                    // The time is added to the current countdown rather than replacing it; for
                    // example, 30 left plus 120 received gives 150.
                    Singleton<XiuxianManager>.GetInstance().cutdownTime += time;
                    RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEXIUXIANPOINTUPOK);
                    #endregion
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// receiveXiuxianAllInfo must read exactly its own fields, because the uint read after it
        /// is taken as the time left and overwrites cutdownTime.
        /// </summary>
        public static void ImpulseGetXiuxianInfo(ref ZenraLix.BitMemStream impluse)
        {
            Singleton<XiuxianManager>.GetInstance().receiveXiuxianAllInfo(ref impluse);

            uint leftTime = 0;
            impluse.Serial(ref leftTime);
            Singleton<XiuxianManager>.GetInstance().cutdownTime = leftTime;
        }

        /// <summary>
        /// Writes the level byte after the POINT_LEVEL_UP header. toLineLevelUp below has the same
        /// layout under its own header.
        /// </summary>
        public static void toPointLevelUp(byte xiuxianLevel)
        {
            MsgClient.mOutMsg.Reset();
            ZenraLix.BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("XIUXIAN:POINT_LEVEL_UP", ref outStream))
            {
                outStream.Serial(ref xiuxianLevel);
                PushToServer(outStream);
            }
        }
        public static void toLineLevelUp(byte xiuxianLevel)
        {
            MsgClient.mOutMsg.Reset();
            ZenraLix.BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("XIUXIAN:LINE_LEVEL_UP", ref outStream))
            {
                outStream.Serial(ref xiuxianLevel);
                PushToServer(outStream);
            }
        }

        /// <summary>
        /// getXiuxianInfo, getClearNeedMoney and sureToClearCD send only their header, with no
        /// fields.
        /// </summary>
        public static void getXiuxianInfo()
        {
            MsgClient.mOutMsg.Reset();
            ZenraLix.BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("XIUXIAN:GET_XIUXIAN_INFO", ref outStream))
            {
                PushToServer(outStream);
            }
        }

        public static void getClearNeedMoney()
        {
            MsgClient.mOutMsg.Reset();
            ZenraLix.BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("XIUXIAN:GET_CLEAR_NEED_MONEY", ref outStream))
            {
                PushToServer(outStream);
            }
        }
        public static void sureToClearCD()
        {
            MsgClient.mOutMsg.Reset();
            ZenraLix.BitMemStream outStream = MsgClient.mOutMsg;
            if (FenteDex.Singleton<ZenraLix.GenericXmlMsgHeaderManager>.Instance.PushNameToStream("XIUXIAN:SURE_TO_CLEAR", ref outStream))
            {
                PushToServer(outStream);
            }
        }
    }
}
