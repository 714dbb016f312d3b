/*
 * Names ten damage kinds at 0 to 9, with UNDEFINED and NBTYPES both 10.
 */
namespace DMGTYPE
{
	public enum EDamageType
	{
		SLASHING,
		PIERCING,
		BLUNT,
		ROT,
		ACID,
		COLD,
		FIRE,
		POISON,
		ELECTRICITY,
		SHOCK,
		UNDEFINED,
		NBTYPES = 10
	}
}
