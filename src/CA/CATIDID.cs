namespace CA
{
	/// <summary>
	/// A user object named by (tid, id).
	/// </summary>
	public class CATIDID
	{
		public string	tid;
		public long		id;

		public CATIDID()
		{
		}
		public CATIDID( string tid, long id )
		{
			this.tid = tid;
			this.id = id;
		}
	}
}
