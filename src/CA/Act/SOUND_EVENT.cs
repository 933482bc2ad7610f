namespace CA.Act
{
	/// <summary>
	/// The sound a frame event plays. No member is read yet.
	/// </summary>
	public class SOUND_EVENT
	{
	}
}
