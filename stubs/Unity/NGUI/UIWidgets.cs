// Stand-in of the NGUI kit (UIRect, UIWidget, UILabel, UITexture, UIPanel, UIRoot): state only, nothing
// is laid out or drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

// A widget's alpha is its colour's alpha, as in NGUI.
public class UIWidget : UIRect
{
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public int depth { get; set; }
	public Color color { get; set; } = Color.white;

	public override float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UIPanel : UIRect
{
	public int depth { get; set; }
	public override float alpha { get; set; } = 1f;
}

public class UIRoot : MonoBehaviour
{
}
