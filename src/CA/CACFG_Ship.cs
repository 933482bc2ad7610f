using CaGameLib;

namespace CA
{
	/// <summary>
	/// Row of the ship table. Size is the room the ship takes in the hangar.
	/// </summary>
	public class CACFG_Ship : CACFG_Row
	{
		public CONSTANT.SHIP_GROUP	Tgroup;
		public int					Size;
		public int					MaxHp;

		public static CACFG_Ship	Get( string tid )
		{
			return CACFG.GetConfig (tid, CACFG.Type.ship) as CACFG_Ship;
		}
	}
}
