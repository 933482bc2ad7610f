namespace Zenbenia.Util
{
	/// <summary>
	/// Flags packed in an int, each named by its own bit value (1, 2, 4, ...).
	/// </summary>
	public class GBitFlagByValue
	{
		private int _value;

		public GBitFlagByValue( int value )
		{
			_value = value;
		}

		public int value
		{
			get { return _value; }
		}

		/// <summary>
		/// True when every bit of flag is set in value. For value 5, Get(1) and Get(4) are true and
		/// Get(2) is false.
		/// </summary>
		public bool Get( int flag )
		{
			return flag != 0 && ( _value & flag ) == flag;
		}
	}
}
