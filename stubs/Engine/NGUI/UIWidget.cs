// Stand-in for NGUI: the widgets (UIWidget, UILabel, UISprite) and the plain UI parts (UIPanel, UIRoot, UIAtlas).
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	protected int mWidth = 100;
	protected int mHeight = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && color.a > 0.001f; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;

	// The printed width of the text (the label resizes freely): colour codes like [1abcf1] and [-]
	// take no room, a narrow character takes half the font size, a wide one the whole.
	public override int width
	{
		get
		{
			float w = 0f;
			foreach (char c in Regex.Replace(text ?? "", @"\[([0-9a-fA-F]{6}|-)\]", ""))
				w += c < 0x2E80 ? fontSize * 0.5f : fontSize;
			return (int)w;
		}
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";

	// The stand-in atlas holds no sprite sizes, so the size stays as it is.
	public void MakePixelPerfect() { }
}

public class UIPanel : MonoBehaviour
{
	public int depth;
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UIAtlas : MonoBehaviour
{
}
