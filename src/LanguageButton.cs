/*
 * Labels a language choice from its index, stores that index as the button's messageIndex, and can
 * mark itself selected.
 */
using UnityEngine;
using UnityEngine.UI;
public class LanguageButton : MonoBehaviour {

	public Text languageText;
	public tk2dSprite radioSprite;
	public tk2dButton button;
	
	public void Init(int index)
	{
        languageText.text = MyGameInfo.I.GetText(2051  + index);
        button.messageIndex = index;
	}

	public void SetOn()
	{
		radioSprite.SetSprite("radio_on");
	}
}
