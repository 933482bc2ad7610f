namespace CA
{
	/// <summary>
	/// A user object named by (tid, id).
	/// </summary>
	public class CATIDID
	{
		public string	tid;
		public long		id;
	}
}
