using Common;

namespace T3Sheets
{
    /// <summary>
    /// An equipment place that holds gem sockets.
    /// </summary>
    public class DfnGemLocation
    {
        public TGemSlotType slotType;
    }
}
