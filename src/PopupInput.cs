using UnityEngine;

/// <summary>
/// 텍스트입력용 팝업
/// 확인/취소버튼 클릭.
/// </summary>
public class PopupInput : PopupBase
{
	public UIInput _input;
	public UILabel _labelInputHere;

    void Start()
    {
        // Clears the placeholder label when the popup starts.
        _labelInputHere.text     = string.Empty;
    }
}
