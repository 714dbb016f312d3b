/*
 * Records the property changes for one server tick as a list of entries, each holding a property
 * id with either an integer value or a position. AddProperty keeps one entry per id: a new id is
 * appended, and an existing one is overwritten only when replace is true. Property is a struct, so
 * an edit means copy, change and write the copy back into the list. Instances are pooled, and
 * Reset empties the list and zeroes the tick and time so an instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenteDex
{
    public class CStage : IPooledObjSupporter
    {
        /// <summary>
        /// Key by which CStageSet finds and orders stages.
        /// </summary>
        public uint mServerTick;
        public float mTime;
        public List<Property> mStage = new List<Property>();

        public struct Property
        {
            public uint Pro;
            public long Value;
            public Vector3 Position;

            public void Reset()
            {
                Pro = 59; // SpeedGameRT_VProperty.RTVP_UpdateTick
                Value = 0;
                Position.Set(0.0f, 0.0f, 0.0f);
            }

            public void SetValue(long value)
            {
                Value = value;
            }

            public void SetPosition(Vector3 pos)
            {
                Position.Set(pos.x, pos.y, pos.z);
            }
        } // struct Property

        public CStage()
        {
            Init();
        }

        /// <summary>
        /// Shared scratch entry that both Add overloads fill before appending. The list stores a
        /// copy of the struct, so reusing it does not link entries together.
        /// </summary>
        public static Property msTmpProperty = new Property();

        public void Init()
        {
            InitCommon();
        }

        public void Reset()
        {
            mStage.Clear();
            InitCommon();
        }

        public void Dispose()
        {

        }

        private void InitCommon()
        {
            mServerTick = 0;
            mTime = 0.0f;
        }

        /// <summary>
        /// The list indexer returns a copy, so calling SetValue on mStage[index] directly would
        /// only change a temporary. The changed copy is written back instead.
        /// </summary>
        private void SetPropValueByIdx(int index, long value)
        {
            Property prop = mStage[index];

            prop.SetValue(value);

            mStage[index] = prop;
        }

        private void SetPropPositionByIdx(int index, Vector3 pos)
        {
            Property prop = mStage[index];

            prop.SetPosition(pos);

            mStage[index] = prop;
        }
        
        /// <summary>
        /// The position is zeroed so that nothing is left over from an earlier Add(Vector3) call on
        /// the shared scratch entry.
        /// </summary>
        private void Add(uint property, long value1)
        {
            msTmpProperty.Pro = property;
            msTmpProperty.Value = value1;
            msTmpProperty.Position.Set(0.0f, 0.0f, 0.0f);
            mStage.Add(msTmpProperty);
        }
        
        /// <summary>
        /// Value is zeroed for the same reason the other overload zeroes the position.
        /// </summary>
        private void Add(uint property, Vector3 value1)
        {
            msTmpProperty.Pro = property;
            msTmpProperty.Value = 0;
            msTmpProperty.Position = value1;
            mStage.Add(msTmpProperty);
        }

        /// <summary>
        /// Linear scan that returns the index of the first entry with this id, or -1 when the id is
        /// absent or the list is empty.
        /// </summary>
        public int Find(uint property)
        {
            int size = mStage.Count;
            for (int i = 0; i < size; ++i)
            {
                if (mStage[i].Pro == property)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Copies the first match into resultProp; when false is returned, resultProp is left
        /// untouched.
        /// </summary>
        public bool Find(uint property, ref Property resultProp)
        {
             int size = mStage.Count;
            for (int i = 0; i < size; ++i)
            {
                if (mStage[i].Pro == property)
                {
                    resultProp = mStage[i];
                    return true;
                }
            } 

            return false;
        }

        /// <summary>
        /// For example, with an entry at id 5, AddProperty(5, p, false) keeps the old position and
        /// AddProperty(5, p, true) overwrites it; a missing id is always appended.
        /// </summary>
        public void AddProperty(uint property, Vector3 value1, bool replace)
        {
            int index = Find(property);
            if (-1 == index)
            {
                Add(property, value1);
            }
            else if (replace)
            {
                SetPropPositionByIdx(index, value1);
            }
            else
            {
            }
        }

        public void AddProperty(uint property, long value1, bool replace)
        {
            int index = Find(property);
            if (-1 == index)
            {
                Add(property, value1);
            }
            else if(replace)
            {
                SetPropValueByIdx(index, value1);
            }
            else 
            {
            }
        }

        /// <summary>
        /// Removes only the first entry with this id.
        /// </summary>
        public bool RemoveProperty(uint property)
        {
            int size = mStage.Count;
            for (int i = 0; i < size; ++i)
            {
                if (mStage[i].Pro == property)
                {
                    mStage.RemoveAt(i);
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// The Position stored under the RTVP_PositionX id is taken as the whole vector; pos is
        /// unchanged when there is no such entry.
        /// </summary>
        public bool GetPosition(ref Vector3 pos)
        {
            int size = mStage.Count;
            for (int i = 0; i < size; ++i)
            {
                Property property = mStage[i];
                if (property.Pro == (uint)SpeedGameRT_VProperty.RTVP_PositionX)
                {
                    pos = property.Position;
                    return true;
                }
            }

            return false;
        }

        public bool Empty()
        {
            if (mStage.Count == 0)
            {
                return true;
            }
            return false;
        }

        public bool IsPresent(uint prop)
        {
            bool ret = ((Find(prop) != -1) ? true : false);
            return ret;
        }
    }
}
