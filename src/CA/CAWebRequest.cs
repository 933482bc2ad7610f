using System.Collections.Generic;

namespace CA
{
	/// <summary>
	/// One queued request of CANet: where it goes, what it carries and who waits for the answer.
	/// </summary>
	public class CAWebRequest
	{
		public string						path		= null;
		public object						query		= null;
		// A request without a query is sent as a plain "{}".
		public bool							hasQuery	{ get { return query != null; } }
		public CANet.REQ					req_code	= CANet.REQ.NONE;
		public bool							isViewLoading	= true;
		public long							Id_haven	= 0;
		public bool							isUseToken	= true;
		public List<CAWebResultCallBack>	callbacks	= null;

		public CAWebRequest( string path, object query, CANet.REQ req_code, bool isViewLoading, long Id_haven, bool isUseToken )
		{
			this.path = path;
			this.query = query;
			this.req_code = req_code;
			this.isViewLoading = isViewLoading;
			this.Id_haven = Id_haven;
			this.isUseToken = isUseToken;
		}
	}
}
