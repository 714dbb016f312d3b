// Stands in for the game's server (game server): the lines (branches) of the world, settings lines of them; each character is on one.
namespace GameServer
{
    public static class Lines
    {
        public static void Register()
        {
            GameConnection.OnGeneric("BRANCH:GET_LINE_NUM", (c, r) => c.SendGeneric("BRANCH:LINE_NUM", w => w.U32((uint)World.Settings.Lines)));
            GameConnection.OnGeneric("BRANCH:CHANGE_LINE", ChangeLine);
        }

        /// <summary>A line of the world other than its own: the character moves there (BRANCH:NEW_LINE).</summary>
        static void ChangeLine(GameConnection c, BitReader r)
        {
            byte line = r.U8();
            if (c.Character == null || line < 1 || line > World.Settings.Lines || line == c.Character.Line)
            {
                c.SendMsgKey("CHANGE_LINE_FAIL");
                return;
            }
            c.Character.Line = line;
            c.SendGeneric("BRANCH:NEW_LINE", w => w.U8(line));
        }
    }
}
