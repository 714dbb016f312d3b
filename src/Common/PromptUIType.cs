/*
 * Prompt event kinds from UnKnown at zero, including disconnect and dungeon leaving.
 */
namespace Common
{
    //提示事件的种类
    public enum PromptUIType
    {
        UnKnown,
        Info,
        FSDisconnect,
        LeaveDungeon,
    }
}
