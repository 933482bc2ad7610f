// Stand-in of the NGUI kit (UIWidget, UILabel, UITexture, UIPanel, UIRoot): state only, nothing is laid
// out or drawn.
using UnityEngine;

// A widget's alpha is its colour's alpha, as in NGUI.
public class UIWidget : MonoBehaviour
{
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public int depth { get; set; }
	public Color color { get; set; } = Color.white;

	public float alpha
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

public class UIPanel : MonoBehaviour
{
	public int depth { get; set; }
	public float alpha { get; set; } = 1f;
}

public class UIRoot : MonoBehaviour
{
}
