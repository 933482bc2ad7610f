using Newtonsoft.Json.Linq;
using CaGameLib;

namespace CA
{
	/// <summary>
	/// An act the user's ships are out on (quest, hunting, dispatch, ...), held by CAUser. Row:
	/// the CAOP_Crew row plus ActType.
	/// </summary>
	public class CAOP_Acting : CAOP_Crew
	{
		public CONSTANT.ACT_TYPE ActType;

		public override void SetFromServerJS(JToken jt)
		{
			base.SetFromServerJS(jt);
			CAServerJS.Read(ref ActType, jt, "ActType");
		}
	}
}
