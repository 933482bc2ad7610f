namespace CA.Act
{
	/// <summary>
	/// A character's combat state: its side, its attack element and the stats a damage formula
	/// reads (level, dps, tech).
	/// </summary>
	public class ChrState
	{
		public int level;
		public bool isPlayer;
		public bool enemy;
		public int elementAttackType;
		public int dps;
		public int tech;
		public ChrStateEx exData = new ChrStateEx();
	}

	/// <summary>
	/// Armour state. SetDamageInfo.GetPulse forces a flinch when a hit's superArmorBreak exceeds
	/// superArmorLevel and the armour is not heavy.
	/// </summary>
	public class ChrStateEx
	{
		public int superArmorLevel;
		public bool heavyArmor;
	}
}
