namespace CA
{
	/// <summary>
	/// Ships and agents on their way between two havens of the user, held by CAUser.
	/// </summary>
	public class CAOP_Transport : CAOP_Crew
	{
	}
}
