/*
 * Declares an empty singleton manager with only a parameterless constructor.
 */
using Common;
using ZentaRix;
using FenteDex;

internal class VipMissionManager : Singleton<VipMissionManager>
{
    public VipMissionManager()
    {
    }
}
