/*
 * Binds one characteristic value to the :VALUE leaf under a branch of the server data tree and
 * tells one listener when it changes. Build registers an observer whose callback is UpdateChanges
 * and then loads the value once. UpdateChanges rereads the leaf and passes the Characteristic
 * itself to OnCharacteristicChanged.
 */
using Common;
using ZenraLix;
namespace FenteDex
{
    public class CharacteristicsDBObserver : IPropertyObserver
    {
        public UpdateChanges OnUpdateChanges;//主逻辑更新的回调函数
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

    public class Characteristic
    {
        public int value;
        public CharacteristicsType type;
        
        private CharacteristicsDBObserver characteristicDBObserver = new CharacteristicsDBObserver();
        private int nodeVal;
        public CharacteristicChanged OnCharacteristicChanged;

        public Characteristic()
        {

        }

        /// <summary>
        /// The observer is registered before nodeVal is looked up, and type is assigned only after
        /// the first UpdateChanges. A listener fired during Build therefore still sees the old
        /// type.
        /// </summary>
        public void Build(int nodeBranch, CharacteristicsType t)
        {
            RSingleton<DBRoot>.GetInstance().AddBranchObserver(nodeBranch, characteristicDBObserver);
            characteristicDBObserver.OnUpdateChanges = UpdateChanges;
            nodeVal = RSingleton<DBRoot>.GetInstance().GetLeaf(nodeBranch, ":VALUE");
            UpdateChanges();
            type = t;
        }

        /// <summary>
        /// Unlike BattleProperty.UpdateChanges, it reads nodeVal without first checking it with
        /// CheckLeafNode.
        /// </summary>
        public void UpdateChanges()
        {
            value = RSingleton<DBRoot>.GetInstance().GetValue32(nodeVal);
            UserEntity mainUser = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
            if (mainUser != null)
            {
                int oldValue = RSingleton<DBRoot>.GetInstance().GetOldValue32(nodeVal);
                if (oldValue != 0)
                {
                    int changeValue = value - oldValue;
                }
            }
            if (OnCharacteristicChanged != null)
            {
                // Passes itself so the listener can read both type and value.
                OnCharacteristicChanged(this);
            }
        }

        public delegate void CharacteristicChanged(Characteristic characteristic);
    }
}
