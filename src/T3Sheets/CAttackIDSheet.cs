/*
 * Identifies an attack by skill id and level, packed into one int key. Equality, hashing and the <
 * and > operators all compare only that key, so two sheets with the same id and level count as
 * equal in sets and dictionaries.
 */
namespace T3Sheets
{
    /// <summary>
    /// Which attack an entry of an attack list is for: the skill id and level; entries order by
    /// id, then level.
    /// </summary>
    public class CAttackIDSheet
    {
        public struct TSpellInfo
        {
            public short ID;
            public short Level;
        }

        public struct TAttackInfo
        {
            public TSpellInfo SpellInfo;
        }

        public TAttackInfo AttackInfo;

        private int Key
        {
            // ID takes the high 16 bits and Level the low 16. The ushort cast keeps a negative
            // level's sign bits off the ID; for example, ID 5 and level 3 give 0x50003.
            get { return (AttackInfo.SpellInfo.ID << 16) | (ushort)AttackInfo.SpellInfo.Level; }
        }

        public override bool Equals(object o)
        {
            CAttackIDSheet other = o as CAttackIDSheet;
            return (object)other != null && other.Key == Key;
        }

        public override int GetHashCode()
        {
            return Key;
        }

        public static bool operator ==(CAttackIDSheet lhs, CAttackIDSheet rhs)
        {
            // Two nulls are equal, and a null never equals a non-null sheet.
            return ReferenceEquals(lhs, rhs) || ((object)lhs != null && lhs.Equals(rhs));
        }

        public static bool operator !=(CAttackIDSheet lhs, CAttackIDSheet rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(CAttackIDSheet lhs, CAttackIDSheet rhs)
        {
            // Both sides must be non-null, because, unlike ==, these operators read Key directly.
            return lhs.Key < rhs.Key;
        }

        public static bool operator >(CAttackIDSheet lhs, CAttackIDSheet rhs)
        {
            return lhs.Key > rhs.Key;
        }
    }
}
