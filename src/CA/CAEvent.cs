using System.Collections.Generic;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// Collects the events of one server reply, in the order they happen. CAUser.ParseServerData
	/// dispatches the list on the user once the whole reply is applied.
	/// </summary>
	public static class CAEvent
	{
		/// <summary>
		/// Appends evt to the batch.
		/// </summary>
		public static void Add(List<GEvent> evt_record, GEvent evt)
		{
			evt_record.Add(evt);
		}
	}
}
