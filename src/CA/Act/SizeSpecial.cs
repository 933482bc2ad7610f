namespace CA.Act
{
	/// <summary>
	/// A size-dependent exception of a frame event. No member is read yet.
	/// </summary>
	public class SizeSpecial
	{
	}
}
