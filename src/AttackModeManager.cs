/*
 * Builds lists of live character entities the local user may target under an attack mode, then
 * picks or tests targets from those lists. Both list builders walk byte slots from EntityManager
 * and look each one up in its entityList array. They drop non-characters and entities in DEATH
 * mode, then filter by mode. GetNearestCanAttackEntity builds on GetAttackEntityList and writes
 * the chosen slot into the user's Selection. Each query reads the user from UserController and
 * stops when it is null.
 */
using System.Collections.Generic;
using FenteDex;
using Common;
using ZentaRix;
using UnityEngine;
public class AttackModeManager : Singleton<AttackModeManager>
{
    /// <summary>
    /// Backing value for SetAttackMode; Clear sets it back to 0.
    /// </summary>
    int mAttackMode;
    #region Public Methodss
    public AttackModeManager()
    {
        
    }

    /// <summary>
    /// Returns a new list of candidates from the visible slots, or null when there is no user.
    /// AllKill, and any mode other than UnionExcept, keeps every live character. UnionExcept keeps
    /// monsters and any player who is not a guildmate per IsPlayerSameIM, and it drops characters
    /// that are neither.
    /// </summary>
    public List<CharacterEntity> GetAttackEntityList(TAttactMode attackMode)
    {
        List<CharacterEntity> entityAttackModeLst = new List<CharacterEntity>();
        if (entityAttackModeLst != null)
        {
            entityAttackModeLst.Clear();
        }
        UserEntity user = Singleton<UserController>.GetInstance().mUser;

        // Null, not an empty list, signals that there is no user; GetNearestCanAttackEntity checks
        // for it.
        if (user == null) return null;

        CharacterEntity c = null;

        QuickList<byte> list = Singleton<EntityManager>.GetInstance().VisibleList;
        /// 过滤器
        EntityCL[] ents = Singleton<EntityManager>.GetInstance().entityList;
        for (int i = 0, c_ = list.size; i < c_; i++)
        {
            byte slot = list[i];
            c = ents[slot] as CharacterEntity;
            // Dead slots and non-character slots are skipped before the mode is examined, so no
            // mode returns an entity in DEATH mode.
            if (c == null || c.GetMode() == MBEHAV.EMode.DEATH)
            {
                continue;
            }
            switch (attackMode)
            {
                case TAttactMode.AllKill:
                    entityAttackModeLst.Add(c);
                    break;

                case TAttactMode.UnionExcept:
                    if (c.IsPlayer())
                    {
                        if (!IsPlayerSameIM(c))
                        {
                            entityAttackModeLst.Add(c);
                        }
                    }
                    else if (c.IsMonster())
                    {
                        entityAttackModeLst.Add(c);
                    }
                    break;

                default:
                    entityAttackModeLst.Add(c);
                    break;
            }
        }
        return entityAttackModeLst;
    }

    // 获取全场的所有实体（关注点、玩家、怪物）
    public List<CharacterEntity> GetAllAttackEntityList(TAttactMode attackMode)
    {
        // Filters the same way as GetAttackEntityList, but takes its slots from EntityManager's
        // EntityList instead of VisibleList; having no user still yields null.
        List<CharacterEntity> entityAttackModeLst = new List<CharacterEntity>();
        if (entityAttackModeLst != null)
        {
            entityAttackModeLst.Clear();
        }
        UserEntity user = Singleton<UserController>.GetInstance().mUser;

        if (user == null)
        {
            return null;
        }

        CharacterEntity entity = null;
        QuickList<byte> list = Singleton<EntityManager>.GetInstance().EntityList;
        /// 过滤器
        EntityCL[] ents = Singleton<EntityManager>.GetInstance().entityList;
        for (int i = 0, c_ = list.size; i < c_; i++)
        {
            byte slot = list[i];
            entity = ents[slot] as CharacterEntity;
            if (entity == null || entity.GetMode() == MBEHAV.EMode.DEATH)
            {
                continue;
            }
            switch (attackMode)
            {
                case TAttactMode.AllKill:
                    entityAttackModeLst.Add(entity);
                    break;

                case TAttactMode.UnionExcept:
                    if (entity.IsPlayer())
                    {
                        if (!IsPlayerSameIM(entity))
                        {
                            entityAttackModeLst.Add(entity);
                        }
                    }
                    else if (entity.IsMonster())
                    {
                        entityAttackModeLst.Add(entity);
                    }
                    break;

                default:
                    entityAttackModeLst.Add(entity);
                    break;
            }
        }
        return entityAttackModeLst;
    }


    /// <summary>
    ///  判读同个Im
    /// </summary>
    public bool IsPlayerSameIM(CharacterEntity entity)
    {
        // True only when the user exists, the entity is a player, and both share a non-zero
        // GuildId. A user GuildId of 0 never matches, so under UnionExcept a guildless user treats
        // every player as attackable.
        UserEntity user = Singleton<UserController>.GetInstance().mUser;
        if (user == null)
        {
            return false;
        }

        if (!entity.IsPlayer() )
        {
            return false;
        }

        if (user.GuildId == 0)
        {
            return false;
        }
        if (user.GuildId == entity.GuildId)
        {
            return true;
        }
        return false;
    }
    //获取鼠标最近可攻击对象
    public CharacterEntity GetNearestCanAttackEntity(TAttactMode attactMode ,TAttactTargetType tagetType, float minDistance = 25f)
    {
        // Scans the GetAttackEntityList candidates and keeps the one strictly closer than the
        // running minDistance, which starts at the argument and shrinks with each pick. Example
        // with the default 25: distances 30, 10 and 12 give a rejection, a pick at 10, then a
        // rejection, so the entity at 10 wins. The result's slot, or 255 when nothing qualifies,
        // is stored as the user's Selection.
        CharacterEntity entity = null;
        List<CharacterEntity> characterEntityLst = GetAttackEntityList(attactMode);

        if (characterEntityLst == null)
        {
            return null;
        }
        float distance = 0;
        CharacterEntity targecharacterEntity = null;
        // Set per element by the target-type switch and reset after each check, so only entities
        // the switch accepted get measured.
        bool bNeedDetermineMinDistance = false;
        for (int i = 0; i < characterEntityLst.Count;i++)
        {
            switch (tagetType)
            {
                case TAttactTargetType.AttactPlayers:
                    if (characterEntityLst[i] != null && characterEntityLst[i].IsPlayer())
                    {
                        bNeedDetermineMinDistance = true;
                    }
                    break;

                // The monster branch returns on the first loop pass with UserController's
                // nearest-monster result, without using the candidate list or minDistance. With an
                // empty candidate list the loop never runs, and Selection is set to 255 instead.
                case TAttactTargetType.AttactMonster:
                    //因为自动寻怪逻辑是一样的，所以直接调用
                    entity = FenteDex.Singleton<UserController>.GetInstance().GetNearAuthenticMonsterEntity();
                    if (entity != null)
                    {
                        UserEntity user = Singleton<UserController>.GetInstance().mUser;
                        if(user != null)
                        {
                            user.Selection = entity.GetSlot();
                        }
                    }
                    return entity;

                default:
                    if (characterEntityLst[i] != null)                                          //这里加上实体不为null的判断
                    {
                        bNeedDetermineMinDistance = true;
                    }
                    break;
            }
            //不需要判断距离时，continue
            if (!bNeedDetermineMinDistance)
            {
                continue;
            }
            distance = Singleton<UserController>.GetInstance().GetDistanceProx(characterEntityLst[i]);
            // A tie with the current minDistance is not taken, so the earliest of several equally
            // close entities stays chosen.
            if (distance < minDistance && !characterEntityLst[i].EntityIsDead())
            {
                minDistance = distance;
                targecharacterEntity = characterEntityLst[i];
            }
            bNeedDetermineMinDistance = false;
        }
        if (targecharacterEntity != null)
        {
            UserEntity user = Singleton<UserController>.GetInstance().mUser;
            if (user != null)
            {
                user.Selection = targecharacterEntity.GetSlot();
            }
        }
        else
        {
            UserEntity user = Singleton<UserController>.GetInstance().mUser;
            if (user != null)
            {
                user.Selection = 255;           //选择对象初始值为255，就是没有选到实体
            }
        }

        return targecharacterEntity;
    }

    /// <summary>
    /// Decides whether one entity can be attacked, without checking distance or DEATH mode. Monster
    /// targeting accepts only monsters. Player targeting accepts non-guildmates under UnionExcept
    /// and any player under AllKill. Other target types accept everything except same-guild players
    /// under UnionExcept. Any other combination, such as the default target type with AllKill,
    /// returns false.
    /// </summary>
    public bool EntityCanBeAttacked(CharacterEntity entity, TAttactMode attactMode, TAttactTargetType tagetType)
    {
        if (entity == null)
        {
            return false;
        }
        UserEntity user = Singleton<UserController>.GetInstance().mUser;
        if (user == null)
        {
            return false;
        }
        bool bResult = false;
        switch (tagetType)
        {
            case TAttactTargetType.AttactMonster:
                if (entity.IsMonster())
                {
                     bResult = true;
                }
                break;

            case TAttactTargetType.AttactPlayers:
                //判断工会是否为同一个
                if (attactMode == TAttactMode.UnionExcept)
                {
                    if (entity.IsPlayer())
                    {
                        // Unlike IsPlayerSameIM there is no zero check here, so when both GuildIds
                        // are 0 the player counts as same guild and is rejected.
                        if (entity.GuildId == user.GuildId)      //同一个帮派，不可以打
                        {
                            bResult = false;
                        }
                        else
                        {
                            bResult = true;
                        }
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                else if(attactMode == TAttactMode.AllKill)
                {
                    bResult = entity.IsPlayer();
                }
                break;

            default:
                if (attactMode == TAttactMode.UnionExcept)
                {
                    if (entity.IsPlayer())
                    {
                        if (entity.GuildId == user.GuildId)      //同一个帮派，不可以打
                        {
                            bResult = false;
                        }
                        else
                        {
                            bResult = true;
                        }
                    }
                    else
                    {
                        bResult = true;       //其他npc都可以打
                    }
                }

                break;

        }

        return bResult;
    }

    /// <summary>
    /// True as soon as a player is found; false for a null or empty list.
    /// </summary>
    public bool IsContainsPlayer(List<CharacterEntity> entityList )
    {
        if (entityList == null)
        {
            return false;
        }
        bool bResult = false;
        for (int i = 0; i < entityList.Count; i++)
        {
            if (entityList[i].IsPlayer())
            {
                bResult = true;
                break;
            }
        }

        return bResult;
    }

    // 0 -- 不可攻击 1 可攻击
    public int SetAttackMode
    {
        get
        {
            return mAttackMode;
        }
        set
        {
            mAttackMode = value;
        }
    }

    /// <summary>
    /// Resets only the stored attack mode, since the entity lists are rebuilt on every call.
    /// </summary>
    public void Clear()
    {
        mAttackMode = 0;
    }
    #endregion Public Methodss
}
