using UnityEngine;

/// <summary>
/// A number shown on the TextMesh of its object (score, combo).
/// </summary>
public class ImageNumber : MonoBehaviour
{
	private int _iValue;

	public int Value {
		set {
			_iValue = value;
			GetComponent<TextMesh>().text = _iValue.ToString();
		}
	}
}
