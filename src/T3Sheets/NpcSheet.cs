/*
 * Holds one NPC's display data: its type text, short name, model resource, head and half-body
 * icons, whether it can be harvested and its office rank. The string fields start as empty
 * strings, so they read as empty, not null, until set.
 */
using Common;

namespace T3Sheets
{
    /// <summary>
    /// An NPC or monster: kind, names, icons, model and rank.
    /// </summary>
    public class NpcSheet : EntitySheet
    {
        public class VisualBones
        {
            public const byte USER_BONE_UNKNOWN = 0xFF;

            public enum VisualBoneType
            {
                FxStickBone = 0,
            }
        }

        public string NpcType = string.Empty;
        public string ShortName = string.Empty;
        public string Resource = string.Empty;
        public string mHeadIcon = string.Empty;
        public string mHalfAtals = string.Empty;
        public string mHalfIcon = string.Empty;
        public bool mHarvestable;
        public TOfficeLvl mOfficeLvl;

        /// <summary>
        /// Returns the same value as the ShortName field.
        /// </summary>
        public string mShortName()
        {
            return ShortName;
        }
    }
}
