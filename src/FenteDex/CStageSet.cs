/*
 * Keeps a list of pooled CStage objects, one per server tick, and sends each incoming property
 * change to the stage for its tick. New ticks are appended, so the list stays in arrival order.
 * The first stage acts as a floor: a change for an older tick is merged into it without
 * overwriting existing entries. Position changes treat ticks 0 and 1 specially, and every stage
 * removed goes back to CStageManager's pool.
 */
using System;
using System.Collections.Generic;

namespace FenteDex
{
    public class CStageSet
    {
        private List<CStage> mStageSet = new List<CStage>();

        public CStageSet()
        {
            Init();
        }

        public void Init()
        {
        }
        
        /// <summary>
        /// Each stage is returned to the pool before the list is cleared.
        /// </summary>
        public void Reset()
        {
            int size = mStageSet.Count;
            for (int i = 0; i < size; ++i )
            {
                Singleton<CStageManager>.GetInstance().DestroyStage(mStageSet[i]);
                mStageSet[i] = null;
            }

            mStageSet.Clear();
        }

        public int GetStageCount()
        {
            return mStageSet.Count;
        }

        public List<CStage> GetStageList()
        {
            return mStageSet;
        }

        /// <summary>
        /// Linear search that returns the first stage with this tick, or null when there is none.
        /// </summary>
        public CStage Find(uint gameCycle)
        {
            int size = mStageSet.Count;
            CStage tmp = null;
            for (int i = 0; i < size; ++i)
            {
                tmp = mStageSet[i];
                if (tmp.mServerTick == gameCycle)
                {
                    return tmp;
                }
            }

            return null;
        }

        /// <summary>
        /// With an empty list, tick 10 creates stage 10 with replace true. Tick 5 then goes into
        /// stage 10 only if that property is absent, and tick 12 appends a new stage. A second
        /// change for tick 10 finds the stage with replace still false, so the first value recorded
        /// for a property in a tick wins. Returns null if the pool gives no stage.
        /// </summary>
        public CStage AddStage(uint gameCycle, uint property, long value1)
        {
            CStage stage = null;
            bool replace = false;
            if (mStageSet.Count <= 0)
            {
                stage = Singleton<CStageManager>.GetInstance().CreateStage();
                if (stage == null)
                {
                    return null;
                }
                stage.mServerTick = gameCycle;
                mStageSet.Add(stage);
                replace = true;
            }
            else
            {
                if (gameCycle < mStageSet[0].mServerTick)
                {
                    stage = mStageSet[0];
                    replace = false;
                }
                else
                {
                    stage = Find(gameCycle);

                    if(stage == null)
                    {
                        stage = Singleton<CStageManager>.GetInstance().CreateStage();
                        if (stage == null)
                        {
                            return null;
                        }
                        stage.mServerTick = gameCycle;
                        mStageSet.Add(stage);
                        replace = true;
                    }
                    else
                    {
                    }
                }
            }

            if (stage != null)
            {
                stage.AddProperty(property, value1, replace);
            }
         
            return stage;
        }

        /// <summary>
        /// Unlike AddStage, an existing stage for the tick is written with replace true, so the
        /// last position wins. Incoming ticks 0 or 1 that are older than the first stage are
        /// refused with null: a first stage at tick 20 plus an incoming tick 1 records nothing.
        /// </summary>
        public CStage AddPossitionStage(uint gameCycle, uint property, UnityEngine.Vector3 value1, int predictedI)
        {
            CStage stage = null;
            bool replace = false;
            if (mStageSet.Count <= 0)
            {
                stage = Singleton<CStageManager>.GetInstance().CreateStage();
                stage.mServerTick = gameCycle;
                mStageSet.Add(stage);
                replace = true;
            }
            else
            {
                stage = mStageSet[0];

                // A first stage at tick 1 is moved to tick 0.
                if (stage.mServerTick == 0x1)
                {
                    stage.mServerTick = 0x0;
                }
                // An incoming tick 0 also retires a second stage sitting at tick 1, returning it
                // to the pool.
                if ((gameCycle == 0x0) && (mStageSet.Count > 1) && (mStageSet[1].mServerTick == 0x1))
                {
                    Singleton<CStageManager>.GetInstance().DestroyStage(mStageSet[1]);
                    mStageSet.RemoveAt(1);
                }

                // For example, a first stage at tick 0 plus an incoming tick 0 is not older, so
                // Find returns that first stage and its position is overwritten.
                if (gameCycle < stage.mServerTick)
                {
                    if ((gameCycle == 0x0) || (gameCycle == 0x1))
                    {
                        return null;
                    }
                    else
                    {
                        replace = false;
                    }
                }
                else
                {
                    stage = Find(gameCycle);

                    if (stage == null)
                    {
                        stage = Singleton<CStageManager>.GetInstance().CreateStage();
                        stage.mServerTick = gameCycle;
                        mStageSet.Add(stage);
                    }

                    replace = true;
                }
            }

            if (stage != null)
            {
                stage.AddProperty(property, value1, replace);
            }

            return stage;
        }

        /// <summary>
        /// The index only advances when nothing was removed, because RemoveAt shifts the later
        /// stages down one place.
        /// </summary>
        public void RemoveUserPostitionStage()
        {
            CStage stage = null;
            for(int i = 0; i < mStageSet.Count;)
            {
                stage = mStageSet[i];

                if ((stage.mServerTick == 0x0) || (stage.mServerTick == 0x1))
                {
                    Singleton<CStageManager>.GetInstance().DestroyStage(stage);
                    mStageSet.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            } 
        }


        /// <summary>
        /// An index at or past the end is ignored.
        /// </summary>
        public void RemoveStageAt(int index)
        {
            if (index < mStageSet.Count)
            {
                Singleton<CStageManager>.GetInstance().DestroyStage(mStageSet[index]);
                mStageSet.RemoveAt(index);
            }
        }
    }   
}
