/*
 * Marquee-scrolls a TextMesh that is wider than maxWidth. SetScroll trims the shown text to what
 * fits, and Update then slides a window of that many characters along one step per scrollDelay.
 */
using UnityEngine;

public class ScrolledText : MonoBehaviour {

	public float maxWidth;
	public float scrollDelay;

	private TextMesh _text;

	private string _originText;

	private int _viewLength;

	private float _curTime;

	private int _startIndex;

	private char[] _charArray;

	private bool _isScroll;

	// Use this for initialization
	public void SetScroll () {
		_isScroll = false;
		_text = GetComponent<TextMesh>();
		_originText = _text.text;

		_viewLength = _originText.Length;

		_charArray = _originText.ToCharArray();

		_startIndex = 0;

		// Drops one trailing character per pass until the rendered right edge lies within maxWidth
		// of the object's position.
		while(_text.renderer.bounds.max.x - transform.position.x > maxWidth){
			_viewLength --;
			_text.text = _originText.Remove(_viewLength);
			_isScroll = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!_isScroll)
			return;

		if(Time.time - _curTime >= scrollDelay){
			string tempText = _originText.Remove(0, _startIndex);

			if(_viewLength >= tempText.Length){
				_text.text = tempText;
				_startIndex = 0;
				// Setting _curTime ahead holds the tail, like the first window, for two delays.
				_curTime = Time.time + scrollDelay;
			} else {
				if(_startIndex == 0)
					_curTime = Time.time + scrollDelay;
				else
					_curTime = Time.time;
				_text.text = tempText.Remove(_viewLength);
				_startIndex ++;
			}
		}
	}
}
