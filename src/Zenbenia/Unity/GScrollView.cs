/*
 * Lays out scroll lines on a grid inside a drag area and scrolls them by dragging, springing back
 * at both ends. Fixed-size lines in _lines fill ColumnPerRow cells per row, or per column when
 * horizontal. GScrollItemFreeSize lines in _lines_free follow them, each taking its own size.
 * Adding or removing a line recomputes _position_max. Update adds the drag speed, pulls
 * current_position back into the range 0.._position_max when no touch or mouse button is down, and
 * calls Refresh to place the lines and notify those in view. Vertical scrolling runs positive and
 * horizontal scrolling negative.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbenia.Unity
{
	public class GScrollView : GMonoBehaviour
	{
		public int AreaWidth;
		public int AreaHeight;
		public int CellWidth;
		public int CellHeight;

		public int ColumnPerRow = 1;
		public bool isVertical = true;
		public float SpeedRestore = 0.5f;
		public bool isAllowAnyDirection = true;
		public float CellPaddingX = 0;
		public float CellPaddingY = 0;
		[HideInInspector]
		public bool isTouchToScroll = true;

		float _current_position;
		float _position_max;
		public IGScrollbar scroll_bar;

		List<IGScrollItem> _lines = new List<IGScrollItem>();
		List<GScrollItemFreeSize> _lines_free = new List<GScrollItemFreeSize>();

		public bool isPassUpdateEvenFrame = true;
		long _frame;

		//==========================
		private GScrollView (){}

		public float current_position{
			get{ return _current_position;	}
			set{ 
				_current_position = value;
				// The scroll bar is skipped on the same frames that skip Refresh. When nothing can
				// scroll (_position_max is 0), the bar sits at 0.
				if (!isPassUpdate && scroll_bar != null) {
					scroll_bar.SetBarPos (_position_max == 0 ? 0 : _current_position / _position_max);
				}
			}
		}

		public List<IGScrollItem> lines{
			get{ return _lines;	}
		}

		public int CountLine{
			get{ return _lines != null ? _lines.Count : 0; }
		}

		public IGScrollItem GetLineAt(int i){
			// Returns null past the end of _lines. Free-size lines are never returned here or by
			// GetLines.
			return (_lines != null && i < _lines.Count) ? _lines [i] : null;
		}

		public T GetLineAt<T> (int i)
		{
			IGScrollItem it = GetLineAt (i);
			return it is T ? (T)it : default(T);
		}

		public List<T> GetLines<T>(){
			List<T> rs = new List<T> ();
			if (_lines == null) { return rs; }
			for (int i = 0, imax = _lines.Count; i < imax; i++) {
				if (_lines [i] is T) {
					rs.Add ((T)_lines [i]);
				}
			}
			return rs;
		}

		//===================================================
		bool isPassUpdate{
			// Update increments _frame before reading this, so with the flag on, Refresh runs only
			// on odd frames.
			get{ return isPassUpdateEvenFrame && _frame % 2 == 0; }
		}

		public override void Awake ()
		{
			base.Awake ();

			SetDragArea ();
        	AddToDragQueue(this);
		}

		public void SetDragArea(){
			areaGDrag = new GScreenArea (AreaWidth, AreaHeight, AreaWidth / 2f, AreaHeight / -2f);
			// A ColumnPerRow below 1 becomes 1, which keeps the division in RefreshPositionMax and
			// Focus and the modulo in Refresh away from zero.
			if (ColumnPerRow <= 1) {
				ColumnPerRow = 1;
			}
		}

		public void Set(int i_CellWidth, int i_CellHeight, int i_AreaWidth, int i_AreaHeight,
			int i_ColumnPerRow = 1, float f_baseX = 0, float f_baseY = 0){
			this.CellWidth = i_CellWidth;
			this.CellHeight = i_CellHeight;
			this.AreaWidth = i_AreaWidth;
			this.AreaHeight = i_AreaHeight;
			this.ColumnPerRow = i_ColumnPerRow;
			this.CellPaddingX = f_baseX;
			this.CellPaddingY = f_baseY;

			if (ColumnPerRow <= 1) {
				ColumnPerRow = 1;
			}

			areaGDrag = new GScreenArea (AreaWidth, AreaHeight, AreaWidth / 2f, AreaHeight / -2f);
		}

		public GScrollItemFreeSize AddLineFreeSize(GameObject go, float line_size, float paddingX, float paddingY, bool isRunResetPos){
			var s = GScrollItemFreeSize.New (go, line_size, paddingX, paddingY);
			AddLine (s, isRunResetPos);
			return s;
		}

		public IGScrollItem AddLineToFirst(IGScrollItem line, bool isRunResetPos){
			// A free-size line is inserted first among the free-size lines, which still follow
			// every fixed cell.
			if(line is GScrollItemFreeSize){
				_lines_free.Insert(0, (GScrollItemFreeSize) line);
			}else{
				_lines.Insert(0, line);
			}
			OnAddLine (line, isRunResetPos);
			return line;
		}

		public IGScrollItem AddLine(IGScrollItem line, bool isRunResetPos = false){
			if(line is GScrollItemFreeSize){
				_lines_free.Add((GScrollItemFreeSize) line);
			}else{
				_lines.Add(line);
			}
			OnAddLine (line, isRunResetPos);
			return line;
		}

		void OnAddLine(IGScrollItem line, bool isRunResetPos){
			// The line is parented under this view with its local transform reset; Refresh sets
			// its real position later.
			if(line is MonoBehaviour) {
				MonoBehaviour mb_line = (MonoBehaviour)line;
	            mb_line.transform.parent = this.transform;
	            mb_line.transform.localPosition = new Vector3 (0,0,0);
	            mb_line.transform.localScale = Vector3.one;
	        }

			RefreshPositionMax ();

			if(isRunResetPos){
				ResetPosition();
			}
		}
	
		public void RemoveLine(IGScrollItem line, bool isRunResetPos, bool bDestoryObject = true){
			// The object is destroyed before it leaves its list; no event manager is passed, so
			// listeners are not removed here.
			OnRemoveLine (line, null, bDestoryObject);
        	if (line is GScrollItemFreeSize) {
				_lines_free.Remove ((GScrollItemFreeSize) line);
			}else{
				_lines.Remove (line);
			}

			RefreshPositionMax ();
    
			if(isRunResetPos){
				ResetPosition();
			}
		}

		public void RefreshPositionMax ()
		{
			// Example: 7 lines at 3 per row gives 3 rows; at CellHeight 100, plus one free line of
			// size 50, size is 350, and with AreaHeight 200, _position_max is 150. Horizontal
			// lists get min(AreaWidth - size, 0), which is zero or negative.
			int l = (int)Math.Ceiling ((double)_lines.Count / ColumnPerRow);
			float size = isVertical ? l * this.CellHeight : l * this.CellWidth;
			if (_lines_free != null) {
				size += _lines_free.Count > 0 ? _lines_free.Sum(lf=>lf.size) : 0;
			}

			_position_max = isVertical ? Math.Max (size - AreaHeight, 0) : Math.Min (size * -1 + AreaWidth, 0);

			if (scroll_bar != null) {
				// The bar's size is the visible share of the content, for example 200 / 350 ≈
				// 0.57. Empty content gives 1.
				scroll_bar.SetBarRate (size == 0 ? 1 : (isVertical ? AreaHeight : AreaWidth) / size);
			}
		}

		void OnRemoveLine(IGScrollItem line, EventManager evt_manage = null, bool bDestoryObject = true){
			if(bDestoryObject && line is MonoBehaviour) {
				GUnity.DestroyGameObject (line as MonoBehaviour);
			}
			if(evt_manage != null && line is IEventDispatcher){
				evt_manage.RemoveEventListener (line as IEventDispatcher);
			}
		}

		public void ClearLines(EventManager evt_manage = null){
			if (_lines != null) {
				foreach (var line in _lines) {
					OnRemoveLine (line, evt_manage);
				}
				_lines.Clear ();
			}

			if (_lines_free != null) {
				foreach (var line in _lines_free) {
					OnRemoveLine (line, evt_manage);
				}
				_lines_free.Clear ();
			}

			ResetPosition ();

			RefreshPositionMax ();
		}

		public override void OnGDrag(Vector2 delta){
			base.OnGDrag (delta);

			if (!isTouchToScroll) {
				return;
			}
			
			AddPosition (delta.x, delta.y);

			if (scroll_bar != null) {
				scroll_bar.Show ();
			}
		}

		void AddPosition(float x, float y){
			if (isAllowAnyDirection) {
				// Uses whichever axis moved more, so a drag of (5, -2) adds 5 even to a vertical
				// list.
				current_position += Math.Abs (x) > Math.Abs (y) ? x : y;
			} else {
				current_position += isVertical ? y : x;
			}
		}

		public override void Update (){
			base.Update ();
			_frame ++;

			// While nothing is touched, the base class's dragSpeedX and dragSpeedY keep moving the
			// list.
			if (isTouchToScroll && !GUnity.isTouching) {
				AddPosition (dragSpeedX, dragSpeedY);
			}

			// With no touch or mouse button down, each frame closes SpeedRestore of the gap to the
			// nearer end and snaps once within 3 units. Example: -40 at 0.5 goes to -20, -10, -5,
			// then to 0 because -2.5 is within 3.
			if (Input.touchCount <= 0 && !Input.GetMouseButton (0)) {
				if (isVertical) {
					if (current_position < 0) {
						current_position -= current_position * SpeedRestore;
						if (Math.Abs (0 - current_position) < 3) {
							current_position = 0;
						}
					} 
					if (current_position > _position_max) {
						current_position -= (current_position - _position_max) * SpeedRestore;
						if (Math.Abs (_position_max - current_position) < 3) {
							current_position = _position_max;
						}
					}
				} else {
					// Horizontal lists mirror this, since their valid range runs from 0 down to a
					// negative _position_max.
					if (current_position > 0) {
						current_position -= current_position * SpeedRestore;
						if (Math.Abs (0 - current_position) < 3) {
							current_position = 0;
						}
					} 
					if (current_position < _position_max) {
						current_position -= (current_position - _position_max) * SpeedRestore;
						if (Math.Abs (_position_max - current_position) < 3) {
							current_position = _position_max;
						}
					}
				}
			}

			if (!isPassUpdate) {
				Refresh ();
			}
		}

		public void ResetPosition (bool bIsListToScreenOut = false, float fScreenOutRate = 4f)
		{
			// Moves the list fScreenOutRate areas off screen, downward (negative) when vertical
			// and right (positive) when horizontal, so the spring back in Update slides it into
			// view.
			current_position = bIsListToScreenOut ? (isVertical ? AreaHeight * fScreenOutRate * -1 : AreaWidth * fScreenOutRate) : 0;
		}

		public void Focus (IGScrollItem it, float f_pos_add = 0)
		{
			if (_lines == null) {
				return;
			}

			// Only fixed-size lines can be focused; for any other line IndexOf gives -1 and the
			// method returns.
			int i = _lines.IndexOf (it);
			if (i < 0) {
				return;
			}

			// Integer division gives the row index (the column of a horizontal list, which scrolls
			// negative). Example: index 7 with 3 per row is row 2. This writes the field directly,
			// so the scroll bar is not updated.
			_current_position = i / ColumnPerRow * (isVertical ? CellHeight : -CellWidth) + f_pos_add;
		}

		public void Refresh() {
			if (_lines == null) { return; }

			// The first cell starts at the scroll offset on the scrolling axis, with padding only
			// when there are lines.
			float xx = (isVertical ? 0 : _current_position) + (_lines.Count > 0 ? CellPaddingX : 0);
			float yy = (isVertical ? _current_position : 0) + (_lines.Count > 0 ? CellPaddingY : 0);
			for (int i = 1, imax = _lines.Count; i <= imax; i++) {
				var line = _lines [i - 1];
				line.SetPos (xx, yy);

				// A cell counts as in view within one cell beyond the area on each side, with x
				// growing right from 0 and y growing downward as negative values. Fixed lines
				// never receive OnViewAreaOut.
				if (xx >=  -CellWidth && xx <= AreaWidth + CellWidth && yy <= CellHeight && yy >= (AreaHeight + CellHeight) * -1) {
					line.OnViewArea ();
				}

				// Stops before advancing past the last line, so xx and yy still hold that line's
				// position when the free-size lines are placed.
				if(i == imax){ break; }

				if (isVertical) {
					xx += CellWidth;
					if (i % ColumnPerRow == 0) {
						xx = CellPaddingX;
						yy -= CellHeight;
					}
				} else {
					yy -= CellHeight;
					if (i % ColumnPerRow == 0) {
						yy = CellPaddingY;
						xx += CellWidth;
					}
				}
			}

			if (_lines_free != null) {
				if (isVertical) {
					// Free-size lines start half a cell past the last fixed cell's position.
					yy -= CellHeight / 2f;
				} else {
					xx += CellWidth / 2f;
				}
				for (int i = 0, imax = _lines_free.Count; i < imax; i++) {
					var line = _lines_free [i];

					// Vertical free-size lines always sit at x 0, and unlike fixed cells they get
					// OnViewAreaOut when outside the area.
					if (isVertical) {
						xx = 0;
						line.SetPos (xx, yy);
						if (xx >= -CellWidth && xx <= AreaWidth + CellWidth && yy <= CellHeight && yy >= (AreaHeight + CellHeight) * -1) {
							line.OnViewArea ();
						} else {
							line.OnViewAreaOut ();
						}
						yy -= line.size;
					} else {
						yy = 0;
						line.SetPos (xx, yy);
						if (xx >= -CellWidth && xx <= AreaWidth + CellWidth && yy <= CellHeight && yy >= (AreaHeight + CellHeight) * -1) {
							line.OnViewArea ();
						} else {
							line.OnViewAreaOut ();
						}
						xx += line.size;
					}
				}
			}
		}
	}
}
