namespace CA.GActData
{
	/// <summary>
	/// A buff a hit adds to its target. No member is read yet.
	/// </summary>
	public class GADBuffAdd
	{
	}
}
