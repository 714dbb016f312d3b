using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// The part of UserController that acts through the AI and the phrases.
    /// </summary>
    public partial class UserController
    {
        partial void OnNewUser(UserEntity user)
        {
            AIController.GetInstance().OnInit(user);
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
