// Stand-in for the Unity engine's UI text (UnityEngine.UI, UnityEngine.EventSystems), headless: texts and colours are kept, nothing is laid out or drawn.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
		Color _color = Color.white;

		public virtual Color color { get { return _color; } set { _color = value; } }

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string _text = "";

		public virtual string text { get { return _text; } set { _text = value; } }
	}

	public static class LayoutUtility
	{
		// No font is loaded, so no text has a width.
		public static float GetPreferredWidth(RectTransform rect) { return 0f; }
	}
}
