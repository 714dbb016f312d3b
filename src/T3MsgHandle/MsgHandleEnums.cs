/*
 * Lists result and flag codes for message handling: money types for creating a group, a long run
 * of IuStatus outcomes for joining, leaving, ranking, building and skills, line level-up results,
 * and message flags.
 */
namespace T3MsgHandle
{
    public enum GroupCreateMoneyType
    {
        Gold = 0,
        Ubyb,
    };

    /// <summary>
    /// Only the first member is numbered, so each code's value is its position from 0; for example,
    /// APPLY_FOR_SUC is 6. Inserting a member anywhere but the end shifts every later code.
    /// </summary>
    public enum IuStatus
    {
        AGREE_JOIN_IN_SUC = 0,
        AGREE_JOIN_IN_FAILED,
        TOLEAVE_SUC,
        TOLEAVE_FAILED,
        DISBAND_SUC,
        DISBAND_FAILED,
        APPLY_FOR_SUC,
        APPLY_FOR_FAILED,
        IS_IN_IU,
        NOT_IN_IU,
        REFUSE_SUC,
        REFUSE_FAILED,
        FIRE_OUT_SUC,
        FIRE_OUT_FAILED,
        IS_GROUP_LEADER,
        DEMISS_SUCCESS,
        DEMISS_FAILED,
        CANCEL_FOR_JOIN_SUCC,
        CANCEL_FRO_JOIN_FAILED,
        NEED_HIGHER_LEVEL,
        NEED_MORE_MONEY,
        NAME_ERROR,
        CREAT_IU_SUC,
        WRONG_CHAR,
        NAME_EXISTED,
        IU_EXISTED,
        HAD_IN_IU,
        BE_REFUSED,
        BE_KICKED,
        GROUP_IS_FULL,
        GROUP_NAME_TOO_SHORT,
        HAVE_PLAYER_APPLIED,
        NEED_MORE_BLUE_DIAMAND,
        NEED_MORE_CAPITAL_IU,
        NEED_MORE_GROWUP_IU,
        LEVEL_UPGRADE_IU_SUC,
        NOT_LEADER,
        LEARNED_SKILL_SUC,
        OPEN_SKILL_SUC,
        JOIN_IN_CD_ING,
        SET_JOININ_CONDITION_SUC,
        NEED_MORE_PK_VALUE,
        NOTICE_CHANGED_SUC,
        NEED_MORE_TIME,
        GRADE_DOWN,
        NUM_ASSISTANT_MAX_OVER,
        INVOIT_TO_IU_SUC,
        CAN_NOT_LEARN,
        NEED_MORE_PER_CONTR,
        NOT_CAPITAL_OK,
        REMOVE_JOIN_CD_IU_SUC,
        REMOVE_JOIN_CD_IU_FAILED,
        JOIN_IN_CD_ING2,
        WRONG_CHAR_IN_NOTICE_IU,
        WRONG_AMOUNT_DONATE_IU,
        DOWN_TO_ASSIANT,
        DOWN_TO_MEMBER,
        UP_TO_LEADER,
        UP_TO_ASSIANT,
        UPGRADE_TO_TOP,
        NO_POWER_AS_MEMBER,
        BUILD_CANNOT_LEVELUP,
        BUILD_MAX_LEVEL,
        BUILD_TIME_NOT_OVER,
        GROUP_LIST_LAST_PAGE,
        GROUP_LIST_BEFORE_FIRST_PAGE,
        MEET_OPEN_SUCCESS,
        APPLY_FAILED_LEVEL_LIMIT,
    };

    /// <summary>
    /// The three failure causes take 0–2, then PointNotFull is 3 and LineLevelUpSuccess is 4.
    /// </summary>
    internal enum LineLevelUpResult
    {
        LineLevelupFailedBecauseOfMoney = 0,
        LineLevelupFailedBecauseOfZhenqi,
        LineLevelupFailedBecauseOfItem,
        PointNotFull,
        LineLevelUpSuccess,
    };

    /// <summary>
    /// Values skip 2–3 and 7–10. UNKNOWN is 15 and MSGFLAG_CNT aliases it, so this count is one
    /// past FB_PVP_COUNTDOWN (14), not the number of named flags, which is nine.
    /// </summary>
    public enum MsgFlag
    {
        BOSS_SAY_ALL_MAP = 0,
        TIMELINE_ANIMATOR = 1,
        FB_NEXTGRPPOS = 4,
        GUIDES,
        TASKDIALOG,
        SCENE_DOOR = 11,
        HEAD_ARROW,
        FB_TIME_DS,
        FB_PVP_COUNTDOWN,
        UNKNOWN,
        MSGFLAG_CNT = UNKNOWN,
    };
}
