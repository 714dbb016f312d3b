namespace T3Sheets
{
    /// <summary>
    /// The pets that fragments buy: each pet item (by sheet name), its fragment, the fragments it
    /// takes, the fewest of them that must be its own, and how many common fragments may stand in.
    /// </summary>
    public class ExchangeSheetList : EntitySheet
    {
        public class ExchangePet
        {
            public string Item;
            public SheetID Debris;
            public int DebrisCount;
            public int MinDebrisCount;
            public uint CommonDebrisCount;
        }

        ExchangePet[] Pets;

        ExchangePet Find(string itemName)
        {
            return Pets == null ? null : System.Array.Find(Pets, p => p.Item == itemName);
        }

        public int GetExchangePetCount()
        {
            return Pets == null ? 0 : Pets.Length;
        }

        public string GetItemSheet(int index)
        {
            return index >= 0 && index < GetExchangePetCount() ? Pets[index].Item : null;
        }

        public uint GetExchangeDebrisSheetId(string itemName)
        {
            ExchangePet pet = Find(itemName);
            return pet == null || pet.Debris == null ? 0 : pet.Debris.ID;
        }

        public int GetExchangeDebrisCount(string itemName)
        {
            ExchangePet pet = Find(itemName);
            return pet == null ? 0 : pet.DebrisCount;
        }

        public int GetExchangeMinDebrisCount(string itemName)
        {
            ExchangePet pet = Find(itemName);
            return pet == null ? 0 : pet.MinDebrisCount;
        }

        public uint GetCommonDebrisCount(string itemName)
        {
            ExchangePet pet = Find(itemName);
            return pet == null ? 0 : pet.CommonDebrisCount;
        }
    }
}
