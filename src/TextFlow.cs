/*
 * Scrolls a UI Text one character left every half second, marquee style, but only when its
 * preferred width exceeds its rect; overflowing text first gets two trailing spaces as a gap.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFlow : MonoBehaviour
{
	private float curTime;
	private float delayTime = 0.5f;
	private Text text;

	private bool isOverflow;
	void Start ()
	{
		text = GetComponent<Text> ();
		curTime = Time.time;
		float width = LayoutUtility.GetPreferredWidth(text.rectTransform);

		if(width > GetComponent<RectTransform>().rect.width)
		{
			text.text += "  "; //뒤에 두칸 띄어주기
			isOverflow = true;
		}

	}

	void Update ()
	{
		if(text.text == string.Empty || !isOverflow)
			return;
		if(Time.time - curTime > delayTime)
		{
			// Rotates left by one, so abcd becomes bcda.
			char[] chars = text.text.ToCharArray(); 
			string curText = string.Empty;
			for(int i = 0; i < chars.Length-1; i++)
			{
				curText += chars[i+1]; 
			}
			curText += chars[0];
			text.text = curText;
			curTime = Time.time;
		}
	}
}
