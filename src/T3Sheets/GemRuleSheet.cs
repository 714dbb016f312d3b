using Common;

namespace T3Sheets
{
    /// <summary>
    /// The gem rules: compose, enchase, remove and transform by gem level, socket opening by socket
    /// number, and the places that hold sockets. A lookup that finds no rule gives null.
    /// </summary>
    public class GemRuleSheet : EntitySheet
    {
        DfnGemCompose[] GemCompose;
        DfnGemEnchase[] GemEnchase;
        DfnGemRemove[] GemRemove;
        DfnGemTransform[] GemTransform;
        DfnGemExcavate[] GemExcavate;
        DfnGemLocation[] GemLocation;

        public DfnGemCompose GetGemCompose(int level)
        {
            return GemCompose == null ? null : System.Array.Find(GemCompose, d => d.level == level);
        }

        public DfnGemEnchase GetDfnGemEnchase(int level)
        {
            return GemEnchase == null ? null : System.Array.Find(GemEnchase, d => d.level == level);
        }

        public DfnGemRemove GetDfnGemRemove(int level)
        {
            return GemRemove == null ? null : System.Array.Find(GemRemove, d => d.level == level);
        }

        public DfnGemTransform GetDfnGemTransform(int level)
        {
            return GemTransform == null ? null : System.Array.Find(GemTransform, d => d.level == level);
        }

        public DfnGemExcavate GetDfnGemExcavate(int index)
        {
            return GemExcavate == null ? null : System.Array.Find(GemExcavate, d => d.index == index);
        }

        public DfnGemLocation GetDfnGemLocation(TGemSlotType slotType)
        {
            return GemLocation == null ? null : System.Array.Find(GemLocation, d => d.slotType == slotType);
        }
    }
}
