namespace Zenbenia.Unity.Platform
{
	/// <summary>
	/// Push messaging (Firebase) of the game's controller. Messaging is not rebuilt without the
	/// device SDK; the controller only adds this component, so it holds nothing.
	/// </summary>
	public class GGoogleFireBase : GMonoBehaviour
	{
	}
}
