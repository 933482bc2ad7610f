namespace CA.Act
{
	/// <summary>
	/// A hit's element effect. Element ids 1..n are cast onto it as they come; 0 is none.
	/// </summary>
	public enum EFFECT
	{
		NONE = 0,
	}
}
