using UnityEngine;

/// <summary>
/// Loading spinner shown while the game waits (network, ads, matchmaking). A Show hides itself
/// after the indicator time: DEFAULT_TIME seconds, or what SetIndicatorTime set just before it.
/// Hide puts the time back to the default.
/// </summary>
public class Indicator : MonoBehaviour
{
	private const int DEFAULT_TIME = 20;

	private static Indicator _instance;

	public static Indicator I {
		get {
			return _instance;
		}
	}

	public static Indicator Instance {
		get {
			return _instance;
		}
	}

	// Covers the screen so taps do not reach the UI under the spinner.
	[SerializeField]
	private GameObject _goTouchBlock;

	private int _iIndicatorTime = DEFAULT_TIME;
	private float _fDT;

	void Awake()
	{
		_instance = this;
		Hide();
	}

	void Update()
	{
		_fDT += Time.deltaTime;
		if (_fDT >= _iIndicatorTime)
			Hide();
	}

	public void Show(bool isTouchBlock)
	{
		_fDT = 0;
		_goTouchBlock.SetActive(isTouchBlock);
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		_iIndicatorTime = DEFAULT_TIME;
		this.gameObject.SetActive(false);
	}

	public bool CheckView()
	{
		return this.gameObject.activeSelf;
	}

	public void SetIndicatorTime(int seconds)
	{
		_iIndicatorTime = seconds;
	}
}
