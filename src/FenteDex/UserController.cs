using UnityEngine;
using Common;

namespace FenteDex
{
    /// <summary>
    /// The user's choices of targets: what is selected, what is near, what to talk to or attack.
    /// </summary>
    public class UserController : Singleton<UserController>
    {
        private const float NearDistance = 25.0f;

        /// <summary>
        /// True from the start of a scene load to its end.
        /// </summary>
        public static bool ScenceChanging;

        /// <summary>
        /// When set, buff effects play on every entity whatever their weight.
        /// </summary>
        public static bool IsIgnoreUserFxLevel;

        public UserController()
        {
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        }

        private void OnLoadSceneEnd(ClientEvent eve)
        {
            ScenceChanging = false;
        }

        public UserEntity mUser
        {
            get { return Singleton<EntityManager>.GetInstance().GetUserEntity(); }
        }

        public NPCEntity SelectEntity
        {
            get
            {
                UserEntity user = mUser;
                return user == null ? null : Singleton<EntityManager>.GetInstance().GetEntity(user.Selection) as NPCEntity;
            }
        }

        private UserEntity mReadyUser;

        private void OnNewUser(UserEntity user)
        {
            AIController.GetInstance().OnInit(user);
        }

        /// <summary>
        /// Makes a new user entity ready for the AI; drops the selection when its entity is gone;
        /// lets the auto battle act.
        /// </summary>
        public void OnUpdate(float deltaTime)
        {
            UserEntity user = mUser;
            if (user != null && user != mReadyUser)
            {
                mReadyUser = user;
                OnNewUser(user);
            }
            if (user != null && user.Selection != 255 && Singleton<EntityManager>.GetInstance().GetEntity(user.Selection) == null)
            {
                user.Selection = 255;
            }
            Singleton<AutoBattleManager>.GetInstance().OnUpdate();
        }

        public float GetDistanceProx(CharacterEntity entity)
        {
            UserEntity user = mUser;
            if (user == null || entity == null)
            {
                return float.MaxValue;
            }
            Vector3 d = entity.GetPosition() - user.GetPosition();
            d.y = 0;
            return d.magnitude;
        }

        private CharacterEntity GetNearest(bool monster)
        {
            EntityCL[] entities = Singleton<EntityManager>.GetInstance().entityList;
            CharacterEntity nearest = null;
            float min = NearDistance;
            for (int i = 1; i < entities.Length; ++i)
            {
                CharacterEntity entity = entities[i] as CharacterEntity;
                if (entity == null || entity.IsHided || entity.EntityIsDead())
                {
                    continue;
                }
                if (monster ? !(entity.IsMonster() && entity.CanBeAttack()) : !entity.IsNPC())
                {
                    continue;
                }
                float distance = GetDistanceProx(entity);
                if (distance < min)
                {
                    min = distance;
                    nearest = entity;
                }
            }
            return nearest;
        }

        public CharacterEntity GetNearAuthenticMonsterEntity()
        {
            return GetNearest(true);
        }

        public CharacterEntity GetAutoAttackMonster()
        {
            return GetNearest(true);
        }

        public CharacterEntity GetNearFriendlyEntity()
        {
            return GetNearest(false);
        }

        public void SelectionNearFriendlyEntity()
        {
            CharacterEntity entity = GetNearFriendlyEntity();
            if (entity != null && mUser != null)
            {
                mUser.Selection = entity.GetSlot();
            }
        }

        /// <summary>
        /// Walks to the selected NPC and talks to it.
        /// </summary>
        public void TalkToCharacterEntity()
        {
            NPCEntity npc = SelectEntity;
            if (npc != null)
            {
                AIController.GetInstance().MoveToTalk(Singleton<GameClient>.GetInstance().MapID, npc.GetPosition(), npc.GetNpcAlias());
            }
        }

        /// <summary>
        /// The user touched an entity: it is selected; an NPC is talked to, a monster attacked.
        /// </summary>
        public void ProcessTarget(byte slot)
        {
            UserEntity user = mUser;
            EntityCL entity = Singleton<EntityManager>.GetInstance().GetEntity(slot);
            if (user == null || entity == null || entity == user)
            {
                return;
            }
            user.Selection = slot;
            if (entity.IsNPC())
            {
                TalkToCharacterEntity();
            }
            else if (entity.IsMonster())
            {
                AIController.GetInstance().AutoAttack();
            }
        }

        /// <summary>
        /// Whether the user may cast the phrase now; inAttackState tells whether it is fighting.
        /// </summary>
        public bool UserCanAttack(ref bool inAttackState, Phrase phrase)
        {
            UserEntity user = mUser;
            if (user == null || user.EntityIsDead())
            {
                return false;
            }
            inAttackState = Time.time - user.mAttackTime < 10.0f;
            CharacterEntity target = Singleton<EntityManager>.GetInstance().GetEntity(user.Selection) as CharacterEntity;
            return target != null && target.CanBeAttack() && (phrase == null || phrase.CDTime <= 0);
        }
    }
}
