/*
 * Holds static values that fit a fixed-size game stage to the screen, computed once by InitClass
 * from the stage size and the current Screen size. ratio converts screen pixels to stage units,
 * and the margins are the screen space the stage leaves unused. ConvertAsRatio and
 * DeconvertAsRatio scale x and y by that ratio and leave z unchanged.
 */
using UnityEngine;

namespace Zenbenia.Unity
{
    public class GScreen
    {
		private static bool __hasInited = false;
		public static bool hasInited{get{return __hasInited;}}
        public static float ratio { get; private set; }
        public static int width { get; private set; } // real gameStage width
        public static int height { get; private set; } // real gameStage height
        public static int margin_width { get; private set; } // Screen width - gameStage width
        public static int margin_height { get; private set; } // Screen height - gameStage height
        public static float margin_width_half { get; private set; } // margin_width / 2
        public static float margin_height_half { get; private set; } // margin_height / 2
        public static float margin_width_half_with_ratio { get; private set; } // margin_width / 2 * ratio
        public static float margin_height_half_with_ratio { get; private set; } // margin_height / 2 * ratio

        //##################################
        public static void InitClass(int gameOriginX, int gameOriginY)
        {
			// Later calls are ignored, so every value keeps the screen size seen by the first
			// call.
			if (__hasInited) {
				return;
			}
			__hasInited = true;

            width = gameOriginX;
            height = gameOriginY;

            // The larger ratio makes the whole stage fit on both axes. Example: a 960x640 stage on
            // a 1920x1080 screen gives max(0.5, 0.593) = 0.593, so margin_width = 1920 - 960/0.593
            // ≈ 300 and margin_height ≈ 0.
            ratio = System.Math.Max((float)gameOriginX / Screen.width, (float)gameOriginY / Screen.height);
            if (ratio == 0.0f) ratio = 1.0f;

            margin_width = (int)(Screen.width - width / ratio);
            margin_height = (int)(Screen.height - height / ratio);

            margin_width_half = margin_width / 2f;
            margin_height_half = margin_height / 2f;

            margin_width_half_with_ratio = margin_width_half * ratio;
            margin_height_half_with_ratio = margin_height_half * ratio;
        }

        public static Vector3 ConvertAsRatio(Vector3 v)
        {
            return new Vector3(v.x * ratio, v.y * ratio, v.z);
        }

        public static Vector3 DeconvertAsRatio(Vector3 v)
        {
            return new Vector3(v.x / ratio, v.y / ratio, v.z);
        }
    }
}
