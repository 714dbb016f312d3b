/*
 * Tracks buff slots stored under a "<name>:BONUS" branch of the server data tree, making one
 * BuffInfo per numbered child "0" to "4" that exists. BuffInfo keeps leaf handles and reads the
 * sheet id, disabled flag, disabled time and layer count live from DBRoot on each property get.
 * Its display data (atlas, icon, name, explanation, passive flag) is cached from the brick sheet
 * only when OnChange runs. BuffsManager puts one observer on the whole BONUS branch. On any change
 * it reruns OnChange for every slot and hands the list to OnBonusChanged.
 */
using System.Collections.Generic;
using FenteDex;
using ZenraLix;
using UnityEngine;


namespace FenteDex
{
    /// <summary>
    /// Same forwarding adapter as the other DB observers: any notification calls the single stored
    /// callback.
    /// </summary>
    public class BuffInfoDBObserver : IPropertyObserver
    {
        public UpdateChanges OnUpdateChanges;
        public delegate void UpdateChanges();
        public override void Update(int node)
        {
            if (OnUpdateChanges != null)
            {
                OnUpdateChanges();
            }
        }
        public override void Clear()
        {
            OnUpdateChanges = null;
        }
    }
    public class BuffInfo
    {
        /// <summary>
        /// Set only when a brick sheet is found, so after the slot empties it keeps the last found
        /// brick's id.
        /// </summary>
        int mBuffID;
        short mSlot;
        string mAtlas = string.Empty;
        string mIcon = string.Empty;
        string mBuffName = string.Empty;
        string mBuffExplain = string.Empty;
        bool mBIsPassiveFlag;

        //该slot的SheetId

        int mSheetID;
        /// <summary>
        /// Leaf handles filled by Build. The matching properties read the current value through
        /// them on every get.
        /// </summary>
        int mDisabled;
        int mDisabledTime;
        int mLayers;

        public int BuffID
        {
            get
            {
                return mBuffID;
            }
        }

        public short Slot
        {
            get
            {
                return mSlot;
            }
        }
        public string Atlas
        {
            get
            {
                return mAtlas;
            }
        }
        public string Icon
        {
            get
            {
                return mIcon;
            }
        }
        public string BuffName
        {
            get
            {
                return mBuffName;
            }
        }
        public string BuffExplain
        {
            get
            {
                return mBuffExplain;
            }
        }
        public bool IsPassiveFlag
        {
            get
            {
                return mBIsPassiveFlag;
            }
        }

        //该slot的SheetId
        public uint SheetID
        {
            get
            {
                return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mSheetID);
            }
        }

        public bool Disabled
        {
            get
            {
                return RSingleton<DBRoot>.GetInstance().GetValueBool(mDisabled);
            }
        }

        public int DisabledTime
        {
            get
            {
                return RSingleton<DBRoot>.GetInstance().GetValue32(mDisabledTime);
            }
        }

        /// <summary>
        /// Reads the MAXLAYERSCNT leaf as a signed 8-bit value.
        /// </summary>
        public sbyte Layers
        {
            get
            {
                return RSingleton<DBRoot>.GetInstance().GetValue8(mLayers);
            }
        }

        /// <summary>
        /// A sheet id of 0, or one with no brick sheet, clears only atlas and icon. BuffID, name,
        /// explanation and passive flag keep their previous values.
        /// </summary>
        public void OnChange()
        {
            if (SheetID == 0)
            {
                mAtlas = string.Empty;
                mIcon = string.Empty;
                return;
            }

            T3Sheets.BrickSheet brick = Singleton<global::SheetManager>.GetInstance().GetBrickSheet(SheetID);
            if (brick != null)
            {
                mBuffID = brick.ID;
                mAtlas = brick.Atlas;
                mIcon = brick.Icon;
                mBuffName = brick.SkillName;
                mBuffExplain = brick.SkillExplain;
                mBIsPassiveFlag = brick.IsPassive;
            }
            else
            {
                mAtlas = string.Empty;
                mIcon = string.Empty;
            }
        }
        /// <summary>
        /// The leaf handles must be set before OnChange, because OnChange reads SheetID through
        /// mSheetID.
        /// </summary>
        public void Build(int nodeBranch, int index)
        {
            mSheetID = RSingleton<DBRoot>.GetInstance().GetLeaf(nodeBranch, ":SHEET");
            mDisabled = RSingleton<DBRoot>.GetInstance().GetLeaf(nodeBranch, ":DISABLED");
            mDisabledTime = RSingleton<DBRoot>.GetInstance().GetLeaf(nodeBranch, ":DISABLED_TIME");
            mLayers = RSingleton<DBRoot>.GetInstance().GetLeaf(nodeBranch, ":MAXLAYERSCNT");
            OnChange();
            mSlot = (short)index;
        }
        /// <summary>
        /// Sends a cancel for the cached BuffID cast to ushort. That is the last brick id OnChange
        /// found, or 0 if none was ever found.
        /// </summary>
        public void OnSpring()
        {
            T3MsgHandle.MsgPhrase.SendCancelBuff((ushort)BuffID);
        }
    }

    public class BuffsManager
    {
        BuffInfoDBObserver mBonusDBObserver = new BuffInfoDBObserver();

        /// <summary>
        /// Holds only slots whose branch exists, so a list index can differ from Slot. For example,
        /// if branch "1" is missing, slot 2 sits at index 1.
        /// </summary>
        public List<BuffInfo> mBonus = new List<BuffInfo>();

        /// <summary>
        /// Number of numbered children probed. It is static, so changing it affects every manager.
        /// </summary>
        public static int mBuffShowNum = 5;

        public delegate void BonusChanged(List<BuffInfo> buffList);

        public BonusChanged OnBonusChanged;

        public static UnityEngine.Shader msGrayShader;

        /// <summary>
        /// Appends to mBonus without clearing it, so callers clear first. If the BONUS branch is
        /// missing, no slots are built and no observer is registered.
        /// </summary>
        public void OnInit(string branchName)
        {
            StringBuilderEx sb = new StringBuilderEx(32);

            int nodeStage = RSingleton<DBRoot>.GetInstance().GetServerDBBranch(string.Format("{0}:BONUS", branchName));
            if (DBRoot.CheckBranchNode(nodeStage))
            {
                for (int i = 0; i < mBuffShowNum; i++)
                {
                    sb.Length = 0;
                    // Child branches are named by bare index, "0" through "4".
                    sb.AppendFormat("{0}", i.ToString());
                    int node = RSingleton<DBRoot>.GetInstance().GetBranch(nodeStage, sb.ToString());
                    if (DBRoot.CheckBranchNode(node))
                    {
                        BuffInfo CeilingValue = new BuffInfo();
                        CeilingValue.Build(node, i);
                        mBonus.Add(CeilingValue);
                    }
                }
                RSingleton<DBRoot>.GetInstance().AddBranchObserver(nodeStage, mBonusDBObserver);
                mBonusDBObserver.OnUpdateChanges = UpdateBonusChanged;
            }
        }

        /// <summary>
        /// Slots are refreshed only when a handler is set. Without one, the cached icon and name
        /// data stay as they were at the last OnChange.
        /// </summary>
        public void UpdateBonusChanged()
        {
            if (OnBonusChanged != null)
            {
                for (int i = 0; i < mBonus.Count; ++i)
                {
                    mBonus[i].OnChange();
                }
                OnBonusChanged(mBonus);
            }
        }
        /// <summary>
        /// Lazily looks up the shader and caches it in a static field. If Shader.Find returns null,
        /// the lookup is tried again on the next call.
        /// </summary>
        public static UnityEngine.Shader GetGrayShader()
        {
            if (msGrayShader != null)
            {
                return msGrayShader;
            }
            msGrayShader = UnityEngine.Shader.Find("Unlit/Transparent Colored(GrayClip)");

            return msGrayShader;
        }
        /// <summary>
        /// Empties the slot list and drops the handler. The branch observer keeps its callback.
        /// </summary>
        public virtual void Clear()
        {
            mBonus.Clear();
            OnBonusChanged = null;
        }
    }
}
