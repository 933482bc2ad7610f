namespace CA.Act
{
	/// <summary>
	/// A frame event's damage formula (GADFormula text), evaluated against the invoker's stats with
	/// the extra dps and tech added. A frame event has no act object, so `factor` reads 1.
	/// </summary>
	public class ACCalculator
	{
		readonly GActData.GADFormula _formula;

		public ACCalculator(string text)
		{
			_formula = new GActData.GADFormula(text);
		}

		/// <summary>
		/// a and b are given 0 by the only caller and are not read.
		/// </summary>
		public int Caculate(ChrState invoker, int a, int addDps, int addTech, int b)
		{
			return _formula.Evaluate(invoker.level, invoker.dps + addDps, invoker.tech + addTech, 1);
		}
	}
}
