namespace CA.UI
{
	/// <summary>
	/// How a CAPopFactory window shows its icons. USER_ITEM_SIMPLE: the item icons with their counts.
	/// </summary>
	public enum POP_ICONS
	{
		USER_ITEM_SIMPLE,
	}
}
