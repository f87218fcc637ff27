/*
 * Each frame, keeps a label's local vertical position between zero and its widget height minus
 * 100, with both bounds computed once at start.
 */
using UnityEngine;

public class AreaCheck : MonoBehaviour
{
	public UILabel _label;

	private int _iLimitTop;

	private int _iLimitBottom;

	private void Start()
	{
		_iLimitTop = 0;
		_iLimitBottom = _label.GetComponent<UIWidget>().height - 100;
	}

	private void Update()
	{
		if (_label.transform.localPosition.y <= (float)_iLimitTop)
		{
			_label.transform.localPosition = new Vector3(_label.transform.localPosition.x, _iLimitTop, _label.transform.localPosition.z);
		}
		// When the widget is under 100 tall, this bound is negative, so this check runs last and
		// wins.
		if (_label.transform.localPosition.y >= (float)_iLimitBottom)
		{
			_label.transform.localPosition = new Vector3(_label.transform.localPosition.x, _iLimitBottom, _label.transform.localPosition.z);
		}
	}
}
