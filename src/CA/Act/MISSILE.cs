namespace CA.Act
{
	/// <summary>
	/// Missile definition data of a frame event. No member is read yet.
	/// </summary>
	public class MISSILE
	{
	}
}
