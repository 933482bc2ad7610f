namespace CA
{
	/// <summary>
	/// Row of the item tables (item_canon, item_material, item_use; item_equip uses the subclass).
	/// IsUser items are held account-wide, not per haven.
	/// </summary>
	public class CACFG_Item : CACFG_Row
	{
		public bool	IsUser;
		public int	MaxStackCount;
	}

	/// <summary>
	/// Row of the item_equip table. EnhanceTids lists the items that can enhance it; never null.
	/// </summary>
	public class CACFG_Item_Equip : CACFG_Item
	{
		public string[]	EnhanceTids = new string[0];
	}
}
