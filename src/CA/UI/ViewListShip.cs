namespace CA.UI
{
	/// <summary>
	/// The list of ships; its modes say what a pick of a ship does.
	/// </summary>
	public static class ViewListShip
	{
		public enum LIST_MODE
		{
			/// <summary>A tap on a ship sends it on the act.</summary>
			act_start_single,
			/// <summary>Taps choose several ships, a button sends them.</summary>
			act_start_multi,
		}
	}
}
