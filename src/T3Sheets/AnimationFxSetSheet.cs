using System.Collections.Generic;
using Common;

namespace T3Sheets
{
    /// <summary>
    /// The effects of one stage of an attack or buff: particles, animations, sound and the special
    /// effect (a prefab of effect engines).
    /// </summary>
    public class AnimationFxSetSheet : EntitySheet
    {
        public List<AnimationFxSheet> FX = new List<AnimationFxSheet>();
        public TAnimStateStateId[] AttackAnims = new TAnimStateStateId[0];
        public string Audio = string.Empty;
        public string SpecialEffect = string.Empty;
    }
}
