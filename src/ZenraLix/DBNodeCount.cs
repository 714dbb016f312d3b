namespace ZenraLix
{
    /// <summary>
    /// Sizes of the array branches of the server database; the database file has the same counts.
    /// </summary>
    public static class DBNodeCount
    {
        public const int SHORTCUT__COUNT = 10;
        public const int INVENTORY_BAG__COUNT = 100;
        public const int MAGIC_WEAPON__COUNT = 50;
        public const int MULTIPVE__COUNT = 10;
        public const int Activity__COUNT = 30;
        public const int PET_LEARNED_SKILL = 8;
    }
}
