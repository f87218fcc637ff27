// Stand-in for the Unity engine's UI text (UnityEngine.UI), headless: texts and colours are kept, nothing is laid out or drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public string text { get; set; } = "";

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public static class LayoutUtility
	{
		// No font is loaded, so no text has a width.
		public static float GetPreferredWidth(RectTransform rect) { return 0f; }
	}
}
