/*
 * Holds conversions between spell and magic effect enumerations, including a mapping from damage
 * types to TMagicFx values.
 */
using System;
using FenteDex;
namespace MAGICFX
{
    public class MagicFX
    {
        public const uint NUM_SPELL_POWER = 5;
        public string toString(TSpellMode mode)
        {
            return null;
        }

        public string toString(TSpellType mode)
        {
            return null;
        }

        public string toString(TSpellCastStage mode)
        {
            return null;
        }

        public TSpellMode toSpellMode(String str)
        {
            return TSpellMode.SpellModeCount;
        }

        /// <summary>
        /// Link does not affect the result. Each of the ten listed damage types maps to its own
        /// TMagicFx value, and any other type, such as UNDEFINED, gives Unknown.
        /// </summary>
        public TMagicFx toMagicFx(DMGTYPE.EDamageType type, bool Link)
        {
            switch (type)
            {
                case DMGTYPE.EDamageType.BLUNT:
                    return TMagicFx.Blunt;
                case DMGTYPE.EDamageType.SLASHING:
                    return TMagicFx.Slashing;
                case DMGTYPE.EDamageType.PIERCING:
                    return TMagicFx.Piercing;
                case DMGTYPE.EDamageType.ROT:
                    return TMagicFx.Rot;
                case DMGTYPE.EDamageType.ACID:
                    return TMagicFx.Acid;
                case DMGTYPE.EDamageType.COLD:
                    return TMagicFx.Cold;
                case DMGTYPE.EDamageType.FIRE:
                    return TMagicFx.Fire;
                case DMGTYPE.EDamageType.POISON:
                    return TMagicFx.Poison;
                case DMGTYPE.EDamageType.ELECTRICITY:
                    return TMagicFx.Electric;
                case DMGTYPE.EDamageType.SHOCK:
                    return TMagicFx.Shockwave;
                default:
                    return TMagicFx.Unknown;
            }
        }

    }

}
