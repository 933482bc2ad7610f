namespace CA.Act
{
	/// <summary>
	/// The hit an animation frame deals. SetDamageInfo.SetFromFrameEvent copies it into a hit;
	/// an elementType of 0 lets the attacker's element fill in. The scales default to 1, no change.
	/// </summary>
	public class FRAME_EVENT
	{
		public int damage;
		public ACCalculator damageCalc;
		public string subType = string.Empty;
		public bool isPulling;
		public bool isAttract;
		public bool thisFrameDisable;

		public int pulse;
		public int impactType;
		public int headAche;
		public int pauseTime;
		public int hitRotate;
		public int hitRotateRandom;
		public int hitPositionRandom;
		public int elementType;
		public int stiffTime;
		public int superArmorBreak;
		public int hitAllPause;
		public int hitAllPauseButMyFx;
		public int pgEffectNum;
		public float pgEffectSize = 1f;
		public float dmFontSize = 1f;
		public int absolutePulseLv;
		public int absolutePushLv;
		public int absoluteStiffLv;
		public int specialSkAdd;
		public int stunFrame;

		public float pushX;
		public float pushY;

		public float impTank = 1f;
		public float impDeal = 1f;
		public float impLong = 1f;
		public float impSurp = 1f;

		public SOUND_EVENT sound;
		public SizeSpecial[] sizeSpecial;
		public MISSILE missile;
		public GActData.GADBuffAdd[] add_buff_parsed;
	}
}
