using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Zenbenia.Unity.SpineUtil
{
	/// <summary>
	/// A Spine object playing one named animation in a loop (the Spine runtime is not part of
	/// this project: only the timing is kept). Each loop lasts the animation's length in frames
	/// and ends with "OnTrackComplete".
	/// </summary>
	public class GSpine : GMonoBehaviour
	{
		const float FPS = 60f;

		// Frames of one loop, at least 1.
		int _frames;
		int _frame;

		/// <summary>
		/// file: a Spine skeleton JSON export; the loop length is the last key time of the
		/// animation. A missing file or animation gives the shortest loop, one frame.
		/// </summary>
		public static GSpine New( string file, string animate )
		{
			GameObject go = new GameObject( animate );
			GSpine sp = go.AddComponent<GSpine>();
			sp._frames = System.Math.Max( 1, ReadFrames( file, animate ) );
			return sp;
		}

		public override void Update()
		{
			base.Update();
			if( ++_frame >= _frames )
			{
				_frame = 0;
				dispatchEvent( "OnTrackComplete" );
			}
		}

		static int ReadFrames( string file, string animate )
		{
			try
			{
				if( !File.Exists( file ) )
				{
					return 0;
				}
				JToken anims = JObject.Parse( File.ReadAllText( file ) )["animations"];
				JToken anim = anims != null ? anims[animate] : null;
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
