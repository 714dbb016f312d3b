/*
 * Mirrors up to 15 numbered battle-property values from the server data tree (DBRoot) into
 * BattleProperty objects and reports their changes to one listener. BattlePropertyManager.Init
 * finds the CHARACTER_INFO branch and builds a BattleProperty for each BATTLEPROPERTYn child that
 * exists, storing it at index n and typing it as (BattlePropertyType)n. Each BattleProperty
 * registers a BattlePropertyDBObserver on its branch. When DBRoot calls Update, the observer runs
 * BattleProperty.UpdateChanges, which rereads the :VALUE leaf and calls the shared callback set by
 * RegisterCallback. GetValueStr turns client-side property ids into display text, either a single
 * value or a min-max pair.
 */
using Common;
using System;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// Adapter handed to DBRoot.AddBranchObserver. It turns every node notification into a call to
    /// one parameterless callback, and Clear drops that callback.
    /// </summary>
    public class BattlePropertyDBObserver : IPropertyObserver
    {
        public UpdateChanges OnUpdateChanges;

        public delegate void UpdateChanges();
        /// <summary>
        /// The node argument is ignored, so any change under the observed branch triggers the same
        /// callback.
        /// </summary>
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
    public class BattleProperty
    {
        public delegate void DelegateUpdateChanges(BattleProperty battleProperty);
        public Common.BattlePropertyType type;
        public int value;
        public string showName;

        /// <summary>
        /// Created in Init, which runs from the constructor, and set to null by Reset. Build uses
        /// it, so Build relies on Init having run more recently than Reset.
        /// </summary>
        BattlePropertyDBObserver battlePropertyOBserver;

        /// <summary>
        /// Handle of the :VALUE leaf, not the value itself. It is 0 after InitCommon, and
        /// UpdateChanges reads through it only when DBRoot.CheckLeafNode accepts it.
        /// </summary>
        int mNodeValue;

        public BattleProperty.DelegateUpdateChanges OnUpdateChanges;

        public BattleProperty()
        {
            Init();
        }

        public void Init()
        {
            battlePropertyOBserver = new BattlePropertyDBObserver();
            
            InitCommon();
        }
        /// <summary>
        /// Restores the same defaults as Init but leaves the observer null instead of creating a
        /// new one.
        /// </summary>
        public void Reset()
        {
            battlePropertyOBserver = null;
            InitCommon();
        }

        private void InitCommon()
        {
            type = BattlePropertyType.UnKnow;
            value = 0;
            showName = String.Empty;

            mNodeValue = 0;
        }

        // 加入Network的观察者，当对应该战斗属性的值发生改变时，来通知自己
        public void Build(int nodeBranch ,BattlePropertyType battlePropertyType)
        {
            // When the branch is invalid, no leaf is bound and no observer is added. Type and
            // showName are still set below, and value stays 0.
            if (DBRoot.CheckBranchNode(nodeBranch))
            {
                mNodeValue = RSingleton<DBRoot>.GetInstance().GetLeaf(nodeBranch, ":VALUE");
                // 将监听的回调函数和对应的叶子节点连接
                battlePropertyOBserver.OnUpdateChanges = UpdateChanges;
                // 加入Network的观察者，监听叶子节点改变
                RSingleton<DBRoot>.GetInstance().AddBranchObserver(nodeBranch, battlePropertyOBserver);
                
                // Loads the current value at once instead of waiting for the first change
                // notification.
                UpdateChanges();
            }

            type = battlePropertyType;
            // The display name is just the enum member name.
            showName = battlePropertyType.ToString();
        }

        public void UpdateChanges()
        {
           

            // With no valid leaf it returns without reading or notifying.
            if (!DBRoot.CheckLeafNode(mNodeValue))
                return ;

            UserEntity mainUser = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;

            // The value is stored before the callback below fires, so the listener sees the new
            // number.
            value = RSingleton<DBRoot>.GetInstance().GetValue32(mNodeValue);
            
            if (mainUser != null)
            {
                // 浮动值
                int oldValue = RSingleton<DBRoot>.GetInstance().GetOldValue32(mNodeValue);
                if (oldValue != 0)
                {
                    int changeValue = value - oldValue;

                    if (changeValue != 0)
                    {
                    }
                }
            }
            // 通知观察了自己的对象（BattlePropertyManager）叶子节点的值发生修改
            if (OnUpdateChanges != null)
            {
                // Passes itself, so one handler shared by all properties can tell which one
                // changed.
                OnUpdateChanges(this);
            }
        }
    }
    public class BattlePropertyManager : Singleton<BattlePropertyManager>
    {
        /// <summary>
        /// Size of the property array and the only valid index range (0–14) for lookups. It must
        /// cover every BATTLEPROPERTYn branch the server sends.
        /// </summary>
        private const int BattlePropertyCount = 15;

        /// <summary>
        /// Indexed by the n of BATTLEPROPERTYn. A slot is null where that branch is missing, and
        /// the array itself is null until Init.
        /// </summary>
        BattleProperty[] mCharacterBattleProperty;

        public BattlePropertyManager()
        {

        }
        
        /// <summary>
        /// Attack values are shown as a min-max pair. For example, PhyMin 12 and PhyMax 20 give
        /// "12-20". Any other id is mapped through ToBatPropType and shown as one number. A missing
        /// property gives an empty string.
        /// </summary>
        public string GetValueStr(Common.TClienBatProperty tType)
        {
            string strTemp = string.Empty;

            switch (tType)
            {
                case Common.TClienBatProperty.enPhyAtk:
                    {
                        BattleProperty min = GetUserBattleProperty(Common.BattlePropertyType.PhyMin);
                        BattleProperty max = GetUserBattleProperty(Common.BattlePropertyType.PhyMax);

                        if (max == null || min == null)
                            strTemp = string.Empty;
                        else
                            strTemp = string.Format("{0}-{1}", min.value, max.value);
                    }
                    break;
                case Common.TClienBatProperty.enMagAtk:
                    {
                        BattleProperty min = GetUserBattleProperty(Common.BattlePropertyType.MagMin);
                        BattleProperty max = GetUserBattleProperty(Common.BattlePropertyType.MagMax);

                        if (max == null || min == null)
                            strTemp = string.Empty;
                        else
                            strTemp = string.Format("{0}-{1}", min.value, max.value);
                    }
                    break;
                default:
                    {
                        Common.BattlePropertyType castType = ToBatPropType(tType);

                        BattleProperty cProperty = GetUserBattleProperty(castType);

                        if (cProperty == null)
                            strTemp = string.Empty;
                        else
                            strTemp = cProperty.value.ToString();
                    }
                    break;
            }
            return strTemp;
        }
        /// <summary>
        /// Rereads every existing property and fires its callback. It indexes the array directly,
        /// so it expects Init to have run.
        /// </summary>
        public void ForceUpdateAllBattleProperty()
        {
            for (int i = 0; i < BattlePropertyCount; ++i)
            {
                if (mCharacterBattleProperty[i] != null)
                {
                    mCharacterBattleProperty[i].UpdateChanges();
                }
            }
        }
        public BattleProperty GetUserBattleProperty(Common.BattlePropertyType battlePropertyType)
        {
            // Indexes outside 0–14 return null instead of throwing.
            if ((int)(battlePropertyType) >= 0 && (int)(battlePropertyType) < BattlePropertyCount)
            {
                return mCharacterBattleProperty[(int)battlePropertyType];
            }

            return null;
        }

        /// <summary>
        /// Replaces, rather than adds to, each existing property's callback. Properties created by
        /// a later Init start without it, so call this after Init.
        /// </summary>
        public void RegisterCallback(BattleProperty.DelegateUpdateChanges OnBattlePropertyChanges)
        {
            if (mCharacterBattleProperty != null)
            {
                for (int i = 0; i < BattlePropertyCount; i++)
                {
                    if (mCharacterBattleProperty[i] != null)
                    {
                        mCharacterBattleProperty[i].OnUpdateChanges = OnBattlePropertyChanges;
                    }
                }
            }

        }

        public void Init()
        {
            // The array is allocated before the branch check. If CHARACTER_INFO is missing, every
            // slot stays null and every lookup returns null.
            mCharacterBattleProperty = new BattleProperty[BattlePropertyCount];
            // 通过网络模块读取服务器下发的玩家战斗属性数据
            int nodeMap = RSingleton<DBRoot>.GetInstance().GetServerDBBranch("CHARACTER_INFO");
            if(!DBRoot.CheckBranchNode(nodeMap))
            {
                return ;
            }
            StringBuilderEx sb = new StringBuilderEx(32);
            for (int i = 0; i < BattlePropertyCount; i++)
            {
                sb.Length = 0;
                // Builds the child branch name, for example i = 3 gives "BATTLEPROPERTY3". Numbers
                // can be skipped, so each one is checked before use.
                sb.AppendFormat("{0}{1}", "BATTLEPROPERTY", i.ToString());
                int nodeBattleProperty = RSingleton<DBRoot>.GetInstance().GetBranch(nodeMap, sb.ToString());// BATTLEPROPERTY开头的战斗属性不连续
                if (DBRoot.CheckBranchNode(nodeBattleProperty))
                {
                    mCharacterBattleProperty[i] = new BattleProperty();
                    // 加入Network的观察者，当对应该战斗属性的值发生改变时，来通知自己
                    mCharacterBattleProperty[i].Build(nodeBattleProperty, (BattlePropertyType)i);
                }
            }
        }

        /// <summary>
        /// Resets each existing property to type UnKnow and value 0. The objects stay in the array,
        /// and the array is indexed without a null check, so Init must have run.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < BattlePropertyCount; i++)
            {
                if (mCharacterBattleProperty[i] != null)
                {
                    mCharacterBattleProperty[i].Reset();
                }
            }
        }

        /// <summary>
        /// Maps the two attack ids to their minimum type. Every other client id is shifted by 2,
        /// for example client value 5 becomes battle type 7.
        /// </summary>
        public BattlePropertyType ToBatPropType(Common.TClienBatProperty clientType)
        {
            BattlePropertyType batType = BattlePropertyType.UnKnow;
            switch (clientType)
            {
                case Common.TClienBatProperty.enPhyAtk:
                    {
                        batType = Common.BattlePropertyType.PhyMin;
                    }
                    break;
                case Common.TClienBatProperty.enMagAtk:
                    {
                        batType = Common.BattlePropertyType.MagMin;
                    }
                    break;
                default:
                    int temp = (int)clientType + 2;
                    batType = (BattlePropertyType)temp;
                    break;
            }
            return batType;
        }
    }
}
