/*
 * Models four resource amounts, A to D at indices 0 to 3, parsed from a JSON array or a delimited
 * string and combined by addition. isReadOnly blocks the property setters and both parse methods,
 * while the constructors and Add write the backing fields directly. CAResourceSetBool carries
 * matching raw and refined flags read from two JSON arrays.
 */
namespace CA {
	public class CAResourceSetBool
	{
		public bool	rawA;
		public bool	rawB;
		public bool	rawC;
		public bool	rawD;

		public bool	A;
		public bool	B;
		public bool	C;
		public bool	D;

	// Static
		public static CAResourceSetBool	NewFromJson( Newtonsoft.Json.Linq.JToken jo )
		{
			CAResourceSetBool rsb = new CAResourceSetBool ();
			rsb.ParseJson (jo);
			return rsb;
		}

	//---------------------------------------------------------------------------------
	// Parse Method
	//---------------------------------------------------------------------------------
		private void	ParseJson( Newtonsoft.Json.Linq.JToken  jo )
		{
			// Raw
			{
				// Each array fills up to four flags in order; a missing or shorter array leaves
				// the remaining flags false.
				var jArr = Zenbenia.Json.GJSConvert.GetArray (jo, "Raw");
				if ( jArr != null ) {
					if ( jArr.Count > 0 )
						rawA = Zenbenia.Json.GJSConvert.ToBoolean (jArr [0]);
					if ( jArr.Count > 1 )
						rawB = Zenbenia.Json.GJSConvert.ToBoolean (jArr [1]);
					if ( jArr.Count > 2 )
						rawC = Zenbenia.Json.GJSConvert.ToBoolean (jArr [2]);
					if ( jArr.Count > 3 )
						rawD = Zenbenia.Json.GJSConvert.ToBoolean (jArr [3]);
				}
			}
			// Refined
			{
				var jArr = Zenbenia.Json.GJSConvert.GetArray (jo, "Refined");
				if ( jArr != null ) {
					if ( jArr.Count > 0 )
						A = Zenbenia.Json.GJSConvert.ToBoolean (jArr [0]);
					if ( jArr.Count > 1 )
						B = Zenbenia.Json.GJSConvert.ToBoolean (jArr [1]);
					if ( jArr.Count > 2 )
						C = Zenbenia.Json.GJSConvert.ToBoolean (jArr [2]);
					if ( jArr.Count > 3 )
						D = Zenbenia.Json.GJSConvert.ToBoolean (jArr [3]);
				}
			}
		}
	}

	public class CAResourceSet
	{
		public const int MAX	= 4;
		public const int IDX_A	= 0;
		public const int IDX_B	= 1;
		public const int IDX_C	= 2;
		public const int IDX_D	= 3;

	// Member
		public bool	isReadOnly;
		private long	_A, _B, _C, _D;

		public CAResourceSet()
		{
		}
		public CAResourceSet( long v1, long v2, long v3, long v4 )
		{
			_A = v1;
			_B = v2;
			_C = v3;
			_D = v4;
		}

	// Static
		public static CAResourceSet	Combine( CAResourceSet a1, CAResourceSet a2 )
		{
			// When one side is null, the other argument itself is returned, not a copy; when both
			// are null, a new zero set is returned. A set produced by addition is never read-only.
			if ( a1 != null && a2 == null )
				return a1;
			if ( a1 == null && a2 != null )
				return a2;

			CAResourceSet a = new CAResourceSet ();
			if ( a1 == null && a2 == null )
				return a;

			a._A = a1._A+a2._A;
			a._B = a1._B+a2._B;
			a._C = a1._C+a2._C;
			a._D = a1._D+a2._D;
			return a;
		}

		public static CAItemType	GetItemType(int idx, bool bRaw)
		{
			// Indices outside 0 to 3 map to CAItemType.none.
			switch ( idx ) {
			case IDX_A:	return (bRaw) ? CAItemType.rsc_ra : CAItemType.rsc_a;
			case IDX_B:	return (bRaw) ? CAItemType.rsc_rb : CAItemType.rsc_b;
			case IDX_C:	return (bRaw) ? CAItemType.rsc_rc : CAItemType.rsc_c;
			case IDX_D:	return (bRaw) ? CAItemType.rsc_rd : CAItemType.rsc_d;
			}
			return CAItemType.none;
		}

		public static CAResourceSet	NewFromJson( Newtonsoft.Json.Linq.JToken jo )
		{
			CAResourceSet rs = new CAResourceSet ();
			rs.ParseJson (jo);
			return rs;
		}
		public static CAResourceSet NewFromString( string s, char delimeter = '&' )
		{
			CAResourceSet rs = new CAResourceSet ();
			rs.ParseString(s, delimeter );
			return rs;
		}

		public long			A	{ get { return _A; } set { if ( isReadOnly == false ) _A = value; } }
		public long			B	{ get { return _B; } set { if ( isReadOnly == false ) _B = value; } }
		public long			C	{ get { return _C; } set { if ( isReadOnly == false ) _C = value; } }
		public long			D	{ get { return _D; } set { if ( isReadOnly == false ) _D = value; } }
		/// <summary>
		/// Plain sum of all four amounts, negatives included: (3, 0, -1, 2) gives 4.
		/// </summary>
		public long			sum	{ get {	return _A+_B+_C+_D; } }

	//---------------------------------------------------------------------------------
	// Parse Method
	//---------------------------------------------------------------------------------
		public void		ParseJson( Newtonsoft.Json.Linq.JToken jo )
		{
			if ( isReadOnly )
				return;
			// Anything but a JSON array is ignored; a shorter array leaves the trailing amounts
			// unchanged, so [5,7] sets A=5 and B=7 and keeps C and D.
			if ( jo == null || jo.Type != Newtonsoft.Json.Linq.JTokenType.Array )
				return;
			
			var jArr = (Newtonsoft.Json.Linq.JArray)jo;
			if ( jArr.Count >= 1 )
				_A = Zenbenia.Json.GJSConvert.ToInt64 (jArr [0]);
			if ( jArr.Count >= 2 )
				_B = Zenbenia.Json.GJSConvert.ToInt64 (jArr [1]);
			if ( jArr.Count >= 3 )
				_C = Zenbenia.Json.GJSConvert.ToInt64 (jArr [2]);
			if ( jArr.Count >= 4 )
				_D = Zenbenia.Json.GJSConvert.ToInt64 (jArr [3]);
		}
		public void ParseString( string s, char delimeter = '&' )
		{
			if ( isReadOnly )
				return;
			// long.TryParse writes 0 on failure: "10&20&x" gives A=10, B=20 and C=0, and leaves D
			// unchanged.
			s = s.Trim ();
			if ( s.Length <= 0 )
				return;
			
			string[] splited = s.Split (delimeter);
			if ( splited.Length >= 1 ) {
				long.TryParse (splited [0], out _A);
			}
			if ( splited.Length >= 2 ) {
				long.TryParse (splited [1], out _B);
			}
			if ( splited.Length >= 3 ) {
				long.TryParse (splited [2], out _C);
			}
			if ( splited.Length >= 4 ) {
				long.TryParse (splited [3], out _D);
			}
		}

		public void		SetAt( int idx, long v )
		{
			// Goes through the setters, so writes to read-only sets and indices outside 0 to 3 are
			// ignored.
			switch ( idx ) {
			case IDX_A:	A = v; break;
			case IDX_B:	B = v; break;
			case IDX_C:	C = v; break;
			case IDX_D:	D = v; break;
			}
		}
		public long		GetAt( int idx )
		{
			// Indices outside 0 to 3 read as 0.
			switch ( idx ) {
			case IDX_A:	return A;
			case IDX_B:	return B;
			case IDX_C:	return C;
			case IDX_D:	return D;
			}
			return 0;
		}

		public void		Add( CAResourceSet rs )
		{
			// A null set adds nothing; otherwise the amounts are added field by field.
			if ( rs == null )
				return;

			_A += rs.A;
			_B += rs.B;
			_C += rs.C;
			_D += rs.D;
		}

		public int rowCount
		{
			// Counts strictly positive amounts: (3, 0, -1, 2) gives 2.
			get {
				int sum = 0;
				if ( A > 0 ) 	sum++;
				if ( B > 0 ) 	sum++;
				if ( C > 0 ) 	sum++;
				if ( D > 0 ) 	sum++;
				return sum;
			}
		}
	}
}
