using UnityEngine;
using Common;

namespace FenteDex
{
    /// <summary>
    /// The loading of a player's model, chosen by race and sex and dressed by its visual
    /// properties.
    /// </summary>
    public class PlayerSpawn : SpawnData
    {
        public ESex Sex;
        public ERace Race;
        public VisualPropertyInfo VpInfo;

        public void CreateWithConfig(ESex sex, ERace race, VisualPropertyInfo vpInfo, EntityType type, bool loadAllAnim)
        {
            Sex = sex;
            Race = race;
            VpInfo = vpInfo;
            Status = SpawnStatus.LOADING;
            Singleton<SpawnDataManager>.GetInstance().Add((int)(type == EntityType.NPC ? EntityFactionType.eEntityFactionMonster : EntityFactionType.eEntityFactionPlayer), this);
            GameObject obj = new GameObject(race + "_" + sex);
            obj.AddComponent<CharacterController>();
            obj.AddComponent<Animation>();
            OnLoadComplete(obj);
        }
    }
}
