namespace CA.GActObject
{
	/// <summary>
	/// The scaling an act object gives its scripted attacks; formulas read it as `factor`.
	/// </summary>
	public class GAOFactor
	{
		public float rate = 1f;
	}
}
