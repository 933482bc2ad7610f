using UnityEngine;

namespace CA
{
	/// <summary>
	/// Folders of the downloaded data, under Application.persistentDataPath.
	/// </summary>
	public static class CAPath
	{
		/// <summary>
		/// The data folder, ending with "/"; read anew each time, so it follows the data path.
		/// </summary>
		public static string	data_path
		{
			get { return System.IO.Path.Combine (Application.persistentDataPath, "data") + "/"; }
		}
	}
}
