namespace CA
{
	/// <summary>
	/// Row of the agent table. GroupTid ("GG...") joins the agents that are the same person.
	/// </summary>
	public class CACFG_Agent : CACFG_Row
	{
		public string	GroupTid;
		public int		MaxLevel;

		public static CACFG_Agent	Get( string tid )
		{
			return CACFG.GetConfig (tid, CACFG.Type.agent) as CACFG_Agent;
		}
	}
}
