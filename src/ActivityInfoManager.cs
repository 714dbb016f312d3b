/*
 * Holds the activity, team PvE record and activity sheet chosen for display, so one screen can
 * store them through the setters and another can read them back. Clear and Init drop only those
 * three references. The type set through SetNewActivityType is kept.
 */
using Common;
using FenteDex;
using T3MsgHandle;
using T3Sheets;
using ZenraLix;
using T3StringManager;
using UnityEngine;

internal class ActivityInfoManager : Singleton<ActivityInfoManager>
{
    private DbActivity mShowDbActivity;

    private DbTeamPvE mDbTeamPvE;

    private ActivitySheet mActivitySheet;

    private EActivityType actType;

    public ActivityInfoManager()
    {
        // The separate type starts as Multi and stays that way until SetNewActivityType changes
        // it.
        this.actType = EActivityType.Multi;
    }

    public void Init()
    {
        this.Clear();
    }

    public EActivityType GetActivityType()
    {
        // With no activity stored, Unknown is returned instead of asking the activity.
        if (this.mShowDbActivity == null)
        {
            return EActivityType.Unknown;
        }
        return this.mShowDbActivity.GetActType();
    }

    public void Clear()
    {
        this.mShowDbActivity = null;
        this.mDbTeamPvE = null;
        this.mActivitySheet = null;
    }

    public void SetNewActivityType(EActivityType type)
    {
        this.actType = type;
    }


    public EActivityType GetNewActivityType()
    {
        return this.actType;
    }

    public void SetShowDbActivity(DbActivity dbActivity)
    {
        this.mShowDbActivity = dbActivity;
    }

    public DbActivity GetShowDbActivity()
    {
        return this.mShowDbActivity;
    }

    public void SetShowDbTeamPvE(DbTeamPvE dbTeamPvE)
    {
        this.mDbTeamPvE = dbTeamPvE;
    }

    public DbTeamPvE GetShowDbTeamPvE()
    {
        return this.mDbTeamPvE;
    }

    public void SetShowFeatureSheet(ActivitySheet activitySheet)
    {
        this.mActivitySheet = activitySheet;
    }

    public ActivitySheet GetShowFeatureSheet()
    {
        return this.mActivitySheet;
    }
}
