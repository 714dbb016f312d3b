namespace Common
{
    /// <summary>
    /// The tabs of the dungeon window: story chapters, elite chapters and the seek (timed) groups.
    /// </summary>
    public enum TDungeonGroupType
    {
        Normal,
        Elite,
        Seek,
    }
}
