namespace CA.Act
{
	/// <summary>
	/// The stun a pulling hit leaves. No member is read yet.
	/// </summary>
	public class PullingStun
	{
	}
}
