/*
 * Keeps a sky-fight attempt counter and checks it against a total taken from client settings. The
 * server report handler sets the counter and raises GEFlushFT so listeners can refresh. Init and
 * Clear both put the counter back to 1.
 */
using Common;

namespace FenteDex
{
    internal class SkyFightManager : Singleton<SkyFightManager>
    {
        private int totalTimes = xyjClient.Setting.SkyFightTotalTimes;
        private int fightTimes = 1;
        private ushort mapID = xyjClient.Setting.SkyFightMapID;
        public ushort SkyMapID
        {
            get
            {
                return mapID;
            }
        }
        public int FightTimes
        {
            set { fightTimes = value; }
            get { return fightTimes; }
        }

        //初始化
        public void Init()
        {
            FightTimes = 1;
        }

        //释放资源
        public void Clear()
        {
            FightTimes = 1;
        }

        public void OnReportSkyFightNumber(ref ZenraLix.BitMemStream impulse)
        {
            if (impulse == null)
                return;
            int number = 0;
            impulse.Serial(ref number);
            // Stores the reported value plus one, so a report of 2 sets fightTimes to 3.
            fightTimes = number + 1;
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFlushFT);
        }

        public int TotalTimes
        {
            get { return totalTimes; }
            set { totalTimes = value; }
        }

        public bool isDataOK()
        {
            // Valid only when 1 <= fightTimes <= totalTimes and totalTimes is positive; with a
            // total of 5, a counter of 6 fails.
            if (fightTimes <= 0 || fightTimes > totalTimes)
                return false;
            if(TotalTimes<=0)
                return false;
            return true;
        }
    }
}
