namespace CA
{
	/// <summary>
	/// Called by CANet with the answer of a request, after the user data of the answer is applied.
	/// </summary>
	public delegate void CAWebResultCallBack( CAWebResult result );
}
