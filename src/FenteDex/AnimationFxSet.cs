using System.Collections.Generic;
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// An effect set ready to play: its sheet, its particle effects and its special effect.
    /// </summary>
    public class AnimationFxSet
    {
        public AnimationFxSetSheet Sheet;
        public List<AnimationFxSheet> FX;
        public SpecialEffect SpecialEffect;

        public void Init(AnimationFxSetSheet sheet)
        {
            Sheet = sheet;
            FX = sheet == null ? null : sheet.FX;
            SpecialEffect = sheet == null || string.IsNullOrEmpty(sheet.SpecialEffect) ? null : new SpecialEffect(sheet.SpecialEffect);
        }
    }
}
