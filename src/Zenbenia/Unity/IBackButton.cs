/*
 * Declares one parameterless callback, OnBackButton, for types to implement.
 */
namespace Zenbenia.Unity
{
	public interface IBackButton
	{
		void OnBackButton();
	}
}
