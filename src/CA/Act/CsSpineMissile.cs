using UnityEngine;

namespace CA.Act
{
	/// <summary>
	/// A missile in flight; its frame event holds the missile definition that its hits report.
	/// </summary>
	public class CsSpineMissile : MonoBehaviour
	{
		public FRAME_EVENT frame_event;
	}
}
