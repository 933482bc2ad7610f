namespace CA.Act
{
	/// <summary>
	/// A ground effect ("jangpan") that hits every tickInterval frames. An elementType of 0 takes
	/// the caster's element (SetDamageInfo.SetFromJangpan).
	/// </summary>
	public class EffFOE
	{
		public int tickInterval;
		public int elementType;
		public int hitMaxCount;
		public int stiffTime;
	}
}
