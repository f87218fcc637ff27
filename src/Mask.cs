using UnityEngine;

public class Mask : MonoBehaviour
{
	
	private static Mask _instance;
	
	public static Mask I {
		get {
			return _instance;
		}
	}
	
	void Awake()
	{
		_instance = this;
		Hide();
	}
	
	public void View()
	{
		this.gameObject.SetActive(true);
	}
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
