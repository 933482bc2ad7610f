using System.Collections.Generic;

namespace CA.UI
{
	/// <summary>
	/// Builds a PopBasic with a row of icons: give the text, add the icons (an attachment's rows or
	/// single tids), then end with an alert or a confirm.
	/// </summary>
	public class CAPopFactory
	{
		const int ICON_SIZE_DEFAULT	= 80;

		string				_title;
		string				_msg;
		int					_icon_size	= ICON_SIZE_DEFAULT;
		List<CAPopIcon>		_icons		= new List<CAPopIcon>();

		/// <summary>USER_ITEM_SIMPLE, the one style there is: icons with their counts.</summary>
		public CAPopFactory( string title, string msg, POP_ICONS icons ) : this( title, msg, ICON_SIZE_DEFAULT )
		{
		}

		/// <summary>Icons of iconSize pixels (the server's popups use small ones).</summary>
		public CAPopFactory( string title, string msg, int iconSize )
		{
			_title = title;
			_msg = msg;
			_icon_size = iconSize;
		}

		/// <summary>Every row of the attachment; nothing for null.</summary>
		public CAPopFactory AddIconsAttach( CASvr_Attach attach )
		{
			_icons.AddRange( CAPopIcon.FromAttach( attach ) );
			return this;
		}

		/// <summary>One icon; a count of 0 shows no count.</summary>
		public CAPopFactory AddIcon( string tid, int count = 0 )
		{
			if ( !string.IsNullOrEmpty( tid ) )
				_icons.Add( new CAPopIcon( tid, count ) );
			return this;
		}

		public PopBasic EndWithAlert()
		{
			return PopBasic.New( _title, _msg, false, null, _icons, _icon_size );
		}

		public PopBasic EndWithConfirm()
		{
			return PopBasic.New( _title, _msg, true, null, _icons, _icon_size );
		}
	}
}
