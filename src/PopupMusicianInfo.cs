using UnityEngine;

/// <summary>
/// 뮤지션 상세설명의 팝업
/// </summary>
public class PopupMusicianInfo : MonoBehaviour
{
}
