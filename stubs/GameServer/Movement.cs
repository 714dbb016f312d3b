// Stands in for the game's server (game server): where the user's character is, from the positions that the client sends as it moves.
namespace GameServer
{
    public static class Movement
    {
        /// <summary>The user's character has a new position.</summary>
        public static event System.Action<GameConnection> Moved;

        /// <summary>
        /// The target position action: u8 entity slot (0 = the user), s32 x, s32 y on the ground, in
        /// centimetres; the character keeps them (in millimetres).
        /// </summary>
        public static void TargetPos(GameConnection c, BitReader r)
        {
            byte slot = r.U8();
            int x = r.S32(), y = r.S32();
            if (slot != 0 || c.Character == null)
                return;
            c.Character.X = x * 10;
            c.Character.Y = y * 10;
            Moved?.Invoke(c);
        }
    }
}
