namespace ZenraLix
{
    /// <summary>
    /// Position action (code 0); it carries no data of its own here.
    /// </summary>
    public class ActionPosition : Action
    {
        public ActionPosition()
            : base(Action.ACTION_POSITION_CODE)
        {
        }
    }
}
