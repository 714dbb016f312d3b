using System;
using Common;
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// A simple NPC: a gate, a teleport, a guard, a tower...; its kind is the NpcType of its sheet.
    /// </summary>
    public class SimpleEntity : NPCEntity
    {
        public SimpleEntity()
            : base(EntityType.SimpleNpc)
        {
        }

        public SimpleNpcType GetSimpleNpcType()
        {
            SimpleNpcType type;
            if (Sheet != null && Enum.TryParse(Sheet.NpcType, out type))
            {
                return type;
            }
            return SimpleNpcType.Unknown;
        }

        public string GetEntitySheetName()
        {
            return mSheet == null ? string.Empty : mSheet.sheetID.Name;
        }

        public void OnCharacterCreated()
        {
            mStatus = TEntityStatus.Ready;
            OnUpdateHeadInfo();
        }
    }
}
