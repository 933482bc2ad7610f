/*
 * Turns a GameObject into a touch and drag target. New attaches the component with a GScreenArea
 * for touches and, when drag is requested, the same area for drags. For each touch-down, touch-up
 * or drag callback, the base handler runs first, then every delegate in the matching public list
 * in order, then the matching event name is dispatched with the position or delta.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenbenia.Unity
{
    public class GTouchInvoker : GMonoBehaviour
    {
        public delegate void TouchDownListener(Vector2 pos);
        public delegate void TouchUpListener(Vector2 pos);
        public delegate void DragListener(Vector2 delta);

		public const string EVENT_TOUCH_DOWN = "OnClickDown";
		public const string EVENT_TOUCH_UP = "OnClickUp";
		public const string EVENT_DRAG = "OnDrag";

		public List<TouchDownListener> ListenersOnTouchDown = new List<TouchDownListener>();
		public List<TouchUpListener> ListenersOnTouchUp = new List<TouchUpListener>();
		public List<DragListener> ListenersOnDrag = new List<DragListener>();
		
		//=======================================
		private GTouchInvoker () : base(){
		}

		// Using Drag
        public static GTouchInvoker NewWithDrag(GameObject targetObject, float f_width, float f_height, float f_offsetX, float f_offsetY)
        {
			return New (targetObject, f_width, f_height, f_offsetX, f_offsetY, true);
        }

		// Using TouchUp
        public static GTouchInvoker New(GameObject targetObject, float f_width, float f_height, float f_offsetX, float f_offsetY, bool isUseDrag = false)
        {
			// A null target gives a null result rather than an exception, so callers must check
			// the return value.
			if (targetObject == null) {
				return null;
			}

            GTouchInvoker o = targetObject.AddComponent<GTouchInvoker>();
            o.areaGTouch = new GScreenArea(f_width, f_height, f_offsetX, f_offsetY);
            // areaGDrag stays unset unless isUseDrag is true; NewWithDrag only passes true.
            if(isUseDrag){
            	o.areaGDrag = new GScreenArea(f_width, f_height, f_offsetX, f_offsetY);
            }
            return o;
        }

		//=========================================
        public override void OnGTouchDown (Vector2 pos)
        {
            base.OnGTouchDown(pos);
            // The delegate lists are walked with foreach, so a listener that adds to or removes
            // from its own list during the call makes List throw.
            foreach(var l in ListenersOnTouchDown){
                l(pos);
            }
			dispatchEvent (EVENT_TOUCH_DOWN, pos);
        }

        public override void OnGTouchUp (Vector2 pos)
        {
            base.OnGTouchUp(pos);
            foreach (var l in ListenersOnTouchUp)
            {
                l(pos);
            }
			dispatchEvent (EVENT_TOUCH_UP, pos);
        }

        public override void OnGDrag (Vector2 delta)
        {
            base.OnGDrag(delta);
            foreach (var l in ListenersOnDrag)
            {
                l(delta);
            }
			dispatchEvent (EVENT_DRAG, delta);
        }
    }
}
