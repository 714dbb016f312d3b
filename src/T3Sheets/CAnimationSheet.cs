/*
 * Holds the animation entries for one sheet and finds an entry by behaviour mode and animation
 * state with a linear scan.
 */
using System.Collections.Generic;
using Common;

namespace T3Sheets
{
    /// <summary>
    /// The animations of a role and sex.
    /// </summary>
    public class CAnimationSheet : EntitySheet
    {
        public List<CAnimationNameSheet> Animations = new List<CAnimationNameSheet>();

        /// <summary>
        /// Returns the first entry that matches both values, or null when none does; any later
        /// duplicate is never reached.
        /// </summary>
        public CAnimationNameSheet GetAnimation(MBEHAV.EMode mode, TAnimStateStateId state)
        {
            for (int i = 0; i < Animations.Count; ++i)
            {
                if (Animations[i].Mode == mode && Animations[i].StateID == state)
                {
                    return Animations[i];
                }
            }
            return null;
        }
    }
}
