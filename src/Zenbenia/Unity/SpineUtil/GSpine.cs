using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Zenbenia.Unity.SpineUtil
{
	/// <summary>
	/// A Spine object playing one named animation in a loop (the Spine runtime is not part of
	/// this project: only the timing is kept). Each loop lasts the animation's length in frames
	/// and ends with "OnTrackComplete" (value: the animation name).
	/// </summary>
	public class GSpine : GMonoBehaviour
	{
		public const string EVENT_TRACK_COMPLETE = "OnTrackComplete";
		const float FPS = 60f;

		public string animate { get; private set; }
		/// <summary>Frames of one loop, at least 1.</summary>
		public int frames { get; private set; }
		int _frame;

		/// <summary>
		/// file: a Spine skeleton JSON export; the loop length is the last key time of the
		/// animation. A missing file or animation gives the shortest loop, one frame.
		/// </summary>
		public static GSpine New( string file, string animate )
		{
			GameObject go = new GameObject( animate );
			GSpine sp = go.AddComponent<GSpine>();
			sp.Play( animate, ReadFrames( file, animate ) );
			return sp;
		}

		public void Play( string s_animate, int i_frames )
		{
			animate = s_animate;
			frames = System.Math.Max( 1, i_frames );
			_frame = 0;
		}

		public override void Update()
		{
			base.Update();
			if( isDisposed )
			{
				return;
			}
			if( ++_frame >= frames )
			{
				_frame = 0;
				dispatchEvent( EVENT_TRACK_COMPLETE, animate );
			}
		}

		/// <summary>Safe after the GameObject was destroyed, and more than once.</summary>
		public override void Dispose( EventManager evtm = null )
		{
			if( isDisposed || this == null )
			{
				return;
			}
			base.Dispose( evtm );
		}

		static int ReadFrames( string file, string s_animate )
		{
			try
			{
				if( string.IsNullOrEmpty( file ) || !File.Exists( file ) )
				{
					return 0;
				}
				JToken anim = JObject.Parse( File.ReadAllText( file ) )["animations"]?[s_animate];
				if( anim == null )
				{
					return 0;
				}
				float sec = 0f;
				foreach( JToken t in anim.SelectTokens( "$..time" ) )
				{
					sec = System.Math.Max( sec, (float)t );
				}
				return (int)System.Math.Ceiling( sec * FPS );
			}
			catch
			{
				return 0;
			}
		}
	}
}
