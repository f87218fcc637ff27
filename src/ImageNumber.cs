using UnityEngine;

/// <summary>
/// A number shown on the TextMesh of its object (score, combo).
/// </summary>
public class ImageNumber : MonoBehaviour
{
	public int Value {
		set {
			GetComponent<TextMesh>().text = value.ToString();
		}
	}
}
