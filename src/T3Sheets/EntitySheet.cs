namespace T3Sheets
{
    /// <summary>
    /// Base of every sheet: its id and its kind.
    /// </summary>
    public class EntitySheet
    {
        public enum SheetType
        {
            Invalid = 0,
            Player,
            Npc,
            Item,
            Material,
            FX,
            MagicWeapon,
            Sphrase,
        }

        public SheetID sheetID = new SheetID();
        public SheetType mSheetType = SheetType.Invalid;
    }
}
