/*
 * Manages one selectable row in a vertical list of sets. Init runs once to clear its state;
 * SetState then fills the row and sets the button's messageIndex to the set id. SetPos places the
 * row by its index using the sprite's own height.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSelectBox : MonoBehaviour
{
	public Text _textSetName;
	public Text _textMissionComplete;
	/// <summary>
	/// Shown only for sets that are not opened.
	/// </summary>
	public tk2dSprite _sprLocked;

	[HideInInspector]
	public bool _bCurr = false;

	[HideInInspector]
	int _iSetID;

	//-------------------------------------------------------------------------
	// 최초 1회만 호출
	//-------------------------------------------------------------------------
	public void Init()
	{
		// -1 means no set is assigned yet.
		_iSetID = -1;
		_bCurr = false;

		gameObject.SetActive( true );
	}

	//-------------------------------------------------------------------------
	// 세트 설정
	//-------------------------------------------------------------------------
	public void SetState( int iSetID, string strSetName, bool bOpened, int iGageStageClear, bool bCurr )
	{
		// Stored and sent as the button's messageIndex so the press handler receives the set id; a
		// missing button is skipped.
		_iSetID = iSetID;

		tk2dButton tk2d_btn = this.GetComponent<tk2dButton>();
		if( tk2d_btn )
		{
			tk2d_btn.messageIndex = iSetID;
		}

		_textSetName.text = strSetName;

		//오픈됨
		if( bOpened )
		{
			GetComponent<tk2dSlicedSprite>().SetSprite( "list_on" );
			_sprLocked.gameObject.SetActive( false );
		}
		else
		{
			GetComponent<tk2dSlicedSprite>().SetSprite( "list_off" );
			_sprLocked.gameObject.SetActive( true );
		}

		//클리어 퍼센트
		string strGageStageClear = string.Format("{0}%",iGageStageClear );
		_textMissionComplete.text = strGageStageClear;

		_bCurr = bCurr;
	}

	//-------------------------------------------------------------------------
	// 박스 위치 조정
	//-------------------------------------------------------------------------
	public void SetPos( int index )
	{
		// Scale is reset to 1 before positioning.
		transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

		//theater scroll에서 nDockingXXXX할때 원래의 0,0 으로 돌려두는 작업이 꼭 필요하다
		float fPivotY = GetComponent<tk2dSlicedSprite>().dimensions.y;
		transform.localPosition = new Vector3( 0, -fPivotY * index, -2 );
	}
}
