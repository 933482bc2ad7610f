using System.Collections.Generic;
using UnityEngine;

namespace CA.UI
{
	/// <summary>
	/// One icon of a window: a tid (or a currency / resource name of CAItemType) and its count,
	/// drawn as the image "Icon/&lt;tid&gt;.png" of the data folder with the count under it.
	/// </summary>
	public class CAPopIcon
	{
		public string	tid;
		public long		count;

		public CAPopIcon( string tid, long count )
		{
			this.tid = tid;
			this.count = count;
		}

		/// <summary>
		/// One icon per positive currency, per positive resource and per item row of the attachment.
		/// </summary>
		public static List<CAPopIcon> FromAttach( CASvr_Attach att )
		{
			List<CAPopIcon> l = new List<CAPopIcon>();
			if ( att == null )
				return l;
			AddPositive( l, "sphere", att.Sphere );
			AddPositive( l, "nyang", att.Nyang );
			AddPositive( l, "food", att.Food );
			AddPositive( l, "point_fame", att.FamePoint );
			AddPositive( l, "point_challenge", att.RaidTicket );
			AddPositive( l, "point_time", att.TimePoint );
			string[] rsc_names = { "rscA", "rscB", "rscC", "rscD" };
			for ( int i = 0; i < CAResourceSet.MAX; i++ )
			{
				if ( att.rsc != null )
					AddPositive( l, rsc_names[i], att.rsc.GetAt( i ) );
				if ( att.rsc_raw != null )
					AddPositive( l, rsc_names[i] + "_raw", att.rsc_raw.GetAt( i ) );
			}
			if ( att.TidCounts != null )
			{
				foreach ( CATIDCount tc in att.TidCounts )
				{
					if ( tc != null && !string.IsNullOrEmpty( tc.tid ) && tc.count > 0 )
						l.Add( new CAPopIcon( tc.tid, tc.count ) );
				}
			}
			return l;
		}

		static void AddPositive( List<CAPopIcon> l, string tid, long count )
		{
			if ( count > 0 )
				l.Add( new CAPopIcon( tid, count ) );
		}

		/// <summary>The icons in a row centred on (0, y) under parent.</summary>
		public static void BuildRow( List<CAPopIcon> icons, Transform parent, float y, int size )
		{
			float gap = size + 10;
			float x0 = -( icons.Count - 1 ) * gap / 2f;
			for ( int i = 0; i < icons.Count; i++ )
			{
				CAPopIcon ic = icons[i];
				GameObject go = CAUIBuild.Child( "icon_" + ic.tid, parent, x0 + i * gap, y );
				UITexture tx = CAUIBuild.Texture( "tx_icon", go.transform, 0, 0, size, size );
				if ( CAPlay.rsc != null )
					CAPlay.rsc.SetTexture( tx, "Icon/" + ic.tid + ".png" );
				if ( ic.count > 0 )
					CAUIBuild.Label( "lb_count", go.transform, 0, -size / 2f - 12, "x" + ic.count );
			}
		}
	}
}
