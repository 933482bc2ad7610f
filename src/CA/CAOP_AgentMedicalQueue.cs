namespace CA
{
	/// <summary>
	/// An agent waiting for a free hospital slot, in the order of the queue.
	/// </summary>
	public class CAOP_AgentMedicalQueue
	{
		public readonly long Id_Haven;
		public readonly long AgentId;

		public CAOP_AgentMedicalQueue(long idHaven, long idAgent)
		{
			Id_Haven = idHaven;
			AgentId = idAgent;
		}
	}
}
