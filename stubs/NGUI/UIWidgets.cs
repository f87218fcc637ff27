// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UIButton, UIInput, UIPanel) and NGUITools: they keep their values, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UIButton : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public int depth;
}

public static class NGUITools
{
	// Both ends included, as in NGUI.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
