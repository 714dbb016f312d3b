/*
 * Maps each entity kind to the class that represents it and removes or detaches objects.
 * CreateEntity only builds the object, and building and removing it in the engine are left to the
 * entity's own methods.
 */
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// Makes the entity of each kind and destroys it; objects unlinked from the scene outlive
    /// scene loads.
    /// </summary>
    public class SceneObjManager : Singleton<SceneObjManager>
    {
        public EntityCL CreateEntity(EntityType type)
        {
            // Kinds that share behaviour share a class, and the kind is passed in where one class
            // serves several.
            switch (type)
            {
                case EntityType.User:
                    return new UserEntity();
                case EntityType.Player:
                    return new PlayerEntity();
                case EntityType.NPC:
                // NPC and Collection both become NPCEntity, which gets the type to tell them
                // apart.
                case EntityType.Collection:
                    return new NPCEntity(type);
                case EntityType.SimpleNpc:
                    return new SimpleEntity();
                case EntityType.Item:
                    return new ItemEntity();
                case EntityType.FX:
                case EntityType.Weapon:
                case EntityType.Mount:
                    return new ObjectEntity(type);
                case EntityType.Pet:
                    return new PetEntity();
                // Any kind not listed returns null, so callers must check the result.
                default:
                    return null;
            }
        }

        public void DestroyEntity(EntityCL entity)
        {
            if (entity != null)
            {
                // A null entity is ignored; otherwise the entity removes itself from the engine.
                entity.EngineRemove();
            }
        }

        public void DeLink(GameObject obj)
        {
            if (obj != null)
            {
                // Unity keeps only root objects across loads, so the parent link is cut before
                // DontDestroyOnLoad.
                obj.transform.parent = null;
                Object.DontDestroyOnLoad(obj);
            }
        }
    }
}
