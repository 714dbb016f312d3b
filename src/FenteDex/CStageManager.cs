/*
 * Lends CStage objects from one ObjectPool set up for that type. DestroyStage gives a stage back
 * by its GetHashCode, and CreateStage casts with "as", which gives null for anything else.
 */
using UnityEngine;

namespace FenteDex
{
    public class CStageManager : Singleton<CStageManager>
    {
        private ObjectPool mStagePool = new ObjectPool();

        public CStageManager()
        {
            mStagePool.Initialize(typeof(CStage), null, 32, 1000);
        }      
        
        public CStage CreateStage()
        {
            return mStagePool.RentObject() as CStage;
        }

        public void DestroyStage(CStage st)
        {
            mStagePool.GiveBackObject(st.GetHashCode());
        }
    }
}
