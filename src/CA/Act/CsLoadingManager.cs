using System.Collections.Generic;
using UnityEngine;

namespace CA.Act
{
	/// <summary>
	/// What CANet hands to the act's loading: the files of a "file/actdatas" answer
	/// ("onlyForActStrings") and the answer of an AOW stage clear ("onlyForActAowClear").
	/// </summary>
	public class CsLoadingManager
	{
		/// <summary>File name → JSON text; empty when the answer held nothing.</summary>
		public class ActFiles
		{
			public Dictionary<string, string>	actFiles	= new Dictionary<string, string>();
		}

		/// <summary>The answer of an AOW stage clear, read like any other answer.</summary>
		public class AowClear : CAWebResult
		{
			public AowClear( WWW www, CANet.REQ req_code, string responseString ) : base( www, req_code, responseString )
			{
			}
		}
	}
}
