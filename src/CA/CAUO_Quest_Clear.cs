using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// How many times the user cleared a quest (CAUser.quest_clear, by Tid). Row: {Tid,
	/// count_clear, IsDeleted}.
	/// </summary>
	public class CAUO_Quest_Clear
	{
		public int count_clear;

		public void SetFromServerJS(JToken jt)
		{
			CAServerJS.Read(ref count_clear, jt, "count_clear");
		}
	}
}
