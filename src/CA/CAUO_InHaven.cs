namespace CA
{
	/// <summary>
	/// An object that lives in one haven. The haven sets Id_Haven before the first row is merged.
	/// </summary>
	public abstract class CAUO_InHaven : CAUO
	{
		public long Id_Haven { get; set; }

		/// <summary>
		/// The haven of CAPlay.user this object is in, or null.
		/// </summary>
		protected CAHaven haven
		{
			get { return CAPlay.GetHaven(Id_Haven); }
		}
	}
}
