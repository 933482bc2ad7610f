namespace CA
{
	/// <summary>
	/// Role of a building group: HOL is the main hall. NONE is a group without one of these
	/// roles (storage, house and the like).
	/// </summary>
	public enum BUILD_TGROUP
	{
		NONE,
		HOSPITAL,
		BUILDER,
		HOL,
		WORKSHOP,
		FORGE,
		DOCKYARD,
	}
}
