using System.Collections.Generic;
using Common;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The state of each title by sheet id as TITLE:ACTIVE sets it; windows hear of changes once a
    /// frame through GETitleStateChange.
    /// </summary>
    public class TitleManager : Singleton<TitleManager>
    {
        private Dictionary<uint, byte> mTitleStates = new Dictionary<uint, byte>();
        private bool mChanged;

        public void Clear()
        {
            mTitleStates.Clear();
            mChanged = false;
        }

        /// <summary>
        /// The title's sheet id, then its state.
        /// </summary>
        public void ChangeTitleStateInfo(ref BitMemStream impulse)
        {
            uint sheetId = 0;
            byte state = 0;
            impulse.Serial(ref sheetId);
            impulse.Serial(ref state);
            mTitleStates[sheetId] = state;
            mChanged = true;
        }

        public void OnUpdate()
        {
            if (mChanged)
            {
                mChanged = false;
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GETitleStateChange);
            }
        }
    }
}
