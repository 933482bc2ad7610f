using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// Root of every object the user owns, named by (Tid, Id). Objects are made from their config
	/// row by the New factory of their class, then filled row by row through SetFromServerJS.
	/// </summary>
	public abstract class CAUO
	{
		public long Id;
		public string Tid;

		/// <summary>
		/// uo with the config row of tid, or null when no config row has it.
		/// </summary>
		protected static T New<T>(T uo, string tid) where T : CAUO
		{
			if(uo.SetConfig(tid) == false) return null;
			uo.Tid = tid;
			return uo;
		}

		/// <summary>
		/// Merges one server row: members missing from the row keep their value. A Tid that
		/// differs from the held one (an upgrade in place) switches the config too, and is ignored
		/// when no config row has it. List events (Add, Update, Remove) are recorded by the list
		/// that holds the object, not here.
		/// </summary>
		public virtual void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			CAServerJS.Read(ref Id, jt, "Id");
			string s_tid = null;
			if(CAServerJS.Read(ref s_tid, jt, "Tid") && s_tid != Tid && SetConfig(s_tid)) Tid = s_tid;
		}

		/// <summary>
		/// Takes the config row of tid; false, with nothing changed, when there is none.
		/// </summary>
		protected abstract bool SetConfig(string tid);
	}
}
