namespace CA.Act
{
	/// <summary>
	/// How a hit strikes; frame events give it as an int.
	/// </summary>
	public enum IMPACT_TYPE
	{
		Normal = 0,
	}
}
