/*
 * Animation state ids: Stand is zero, StaticStateCount is 16, counting the states before it, and
 * UnknownState is 17.
 */
namespace Common
{
    public enum TAnimStateStateId
    {
        Stand = 0,
        Stand1,
        Walk,
        Run,
        WithWeaponRun,
        Attack1,
        Attack2,
        Attack3,
        Attack4,
        Attack5,
        Attack6,
        Attack7,
        Attack8,
        Attack9,
        Chongfeng,
        StartAnimtion,
        StaticStateCount,
        UnknownState,
    }
}
