namespace CA
{
	/// <summary>
	/// Base of every config row. config_type is the table the row was loaded from.
	/// </summary>
	public class CACFG_Row
	{
		public string		Tid;
		public CACFG.Type	config_type;
	}
}
