using System.Collections.Generic;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The pet house shown: its pets as the server's house message gives them, the pet kept in it,
    /// the play cooldown, and the friend whose house is visited. Hatching and cooldown times count
    /// down here.
    /// </summary>
    class PetHouseManager : Singleton<PetHouseManager>
    {
        List<PetInfo> mPetInfoList = new List<PetInfo>();
        bool mInFriendHouse;

        public string FriendName = string.Empty;
        public ulong FriendId;
        public ulong PetId;
        public ulong ThePetIdToFresh;
        public float PlayTime;
        public bool TimeLabelIsRed;

        public void Init()
        {
            Clear();
        }

        public void Clear()
        {
            mPetInfoList.Clear();
            mInFriendHouse = false;
            FriendName = string.Empty;
            FriendId = 0;
            PetId = 0;
            ThePetIdToFresh = 0;
            PlayTime = 0;
            TimeLabelIsRed = false;
        }

        public void SetStateInPetHouse() { mInFriendHouse = true; }
        public void ClearStateInPetHouse() { mInFriendHouse = false; }
        public bool GetStateInPetHouse() { return mInFriendHouse; }

        public List<PetInfo> GetPetInfoList()
        {
            return mPetInfoList;
        }

        /// <summary>
        /// The house's pet, the play cooldown (seconds) and whether it shows red, then the pets;
        /// raises GEFlushPetPlayPanel.
        /// </summary>
        public void GetPetHouseInfo(ref BitMemStream impulse)
        {
            int playTime = 0, count = 0;
            impulse.SerialUInt64(ref PetId);
            impulse.Serial(ref playTime);
            impulse.Serial(ref TimeLabelIsRed);
            impulse.Serial(ref count);
            PlayTime = playTime;
            mPetInfoList.Clear();
            for (int i = 0; i < count; i++)
            {
                PetInfo info = new PetInfo();
                info.Serial(ref impulse);
                mPetInfoList.Add(info);
            }
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFlushPetPlayPanel);
        }

        public void OnUpdate(float deltaTime)
        {
            PlayTime = PlayTime > deltaTime ? PlayTime - deltaTime : 0;
            foreach (PetInfo info in mPetInfoList)
            {
                if (info.PetState == Common.PetState.Hatch)
                {
                    info.PetHatchTimeLeft = info.PetHatchTimeLeft > deltaTime ? info.PetHatchTimeLeft - deltaTime : 0;
                }
            }
        }

        /// <summary>
        /// Pets whose hatching time has run out come out of their eggs; the house is shown again.
        /// </summary>
        public void PlayHatchFx(float deltaTime)
        {
            bool hatched = false;
            foreach (PetInfo info in mPetInfoList)
            {
                if (info.PetState == Common.PetState.Hatch && info.PetHatchTimeLeft <= 0)
                {
                    info.PetState = 0;
                    hatched = true;
                }
            }
            if (hatched)
            {
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFlushPetPlayPanel);
            }
        }

        public void OnPlayerLeaveHouse()
        {
            mInFriendHouse = false;
            FriendName = string.Empty;
            FriendId = 0;
            PetId = 0;
        }
    }
}
