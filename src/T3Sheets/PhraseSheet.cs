namespace T3Sheets
{
    /// <summary>
    /// A skill phrase (".sphrase"): the bricks (skill levels) it is made of, by sheet id.
    /// </summary>
    public class PhraseSheet : EntitySheet
    {
        public uint[] Bricks = new uint[0];
    }
}
