namespace CA.Act
{
	public static class AC
	{
		/// <summary>
		/// The share of a push a defender of this weight takes: 1 at weight 0 or less, halved at
		/// weight 100, 100 / (100 + weight) in general.
		/// </summary>
		public static float Util_GetPushRateByWeight(int weight)
		{
			if(weight <= 0) return 1f;
			return 100f / (100f + weight);
		}
	}
}
