/*
 * Terms popup with paged text. OpenPopupSpecial calls SetData with a language, which shows one
 * center column for English or left (terms) and right (personal data) columns otherwise. Start
 * then resets all three page counters to 1 and fills titles, first pages and button texts.
 * Prev/Next handlers move one counter within 1 to its maximum and rebuild that column from a range
 * of text-table entries. OK records agreement in UserInfo before closing. The class is not added
 * to PopupManager's popup list.
 */
using UnityEngine;

public class PopupClause : MonoBehaviour 
{
	/// <summary>
	/// The center and left columns both page through the terms text, so they share the limit of 6;
	/// the right column has 14 personal-data pages.
	/// </summary>
	private const int MAX_PAGE_C = 6;	// global
	private const int MAX_PAGE_L = 6;
	private const int MAX_PAGE_R = 14;

	public UILabel _labelTitle;
	public UILabel _lableTitle_L;
	public UILabel _labelContent_L;
	public UILabel _lableTitle_R;
	public UILabel _labelContent_R;	
	public UILabel _lableTitle_C;
	public UILabel _labelContent_C;
	
	public UILabel _labelAgree;

	public GameObject _goContent_L;
	public GameObject _goContent_R;
	public GameObject _goContent_C;

	public GameObject _goOKButton;

	public UILabel _labelNextPage_L;
	public UILabel _labelNextPage_R;
	public UILabel _labelNextPage_C;
	
	/// <summary>
	/// Although these counters are public, Start sets them to 1, so values set in the inspector do
	/// not survive.
	/// </summary>
	public int _iPageC					= 1;
	public int _iPageL					= 1;
	public int _iPageR					= 1;
	
	private string _strClauseContent	= string.Empty;
	private string _strAgreeContent		= string.Empty;
	
	#region LifeCycle

	void Awake()
	{
	}

	void Start ()
	{
		_iPageC = 1;
		_iPageL = 1;
		_iPageR = 1;

		_labelTitle.text			= MyGameInfo.I.GetText(1041);	// 이용약관	: 약관
		_lableTitle_C.text     		= MyGameInfo.I.GetText(1042);
		_lableTitle_L.text     		= MyGameInfo.I.GetText(1042);        	// 이용약관	: 약관
		_lableTitle_R.text     		= MyGameInfo.I.GetText(1043);		// 개인정보보호정책	: 개인정보
		
		_labelContent_C.text		= GetClauseContent(_iPageC);					// 이용약관
		_labelContent_L.text		= GetClauseContent(_iPageL);					// 이용약관
		_labelContent_R.text		= GetPersonalContent(_iPageR);					// 개인정보보호정책	

		_labelAgree.text			= MyGameInfo.I.GetText(1044);					// 위 이용약관 및 개인정보 보호 정책에 대해 모두 
																				//주의깊게 읽었으며 모두 동의합니다.

		_labelNextPage_C.text		= MyGameInfo.I.GetText(1055);					// Next Page.
		_labelNextPage_L.text		= MyGameInfo.I.GetText(1055);					// Next Page.
		_labelNextPage_R.text		= MyGameInfo.I.GetText(1055);					// Next Page.

		Defines.SetLabel(_goOKButton, MyGameInfo.I.GetText(1009) , null);			// OK
	}

	void Update ()
	{
	}
	#endregion //LifeCycle

	#region Api

	public void SetData(LANGUAGE eLanguage)
	{
		// Only ENGLISH gets the single-column layout; every other LANGUAGE shows the two
		// side-by-side columns.
		if (eLanguage == LANGUAGE.ENGLISH)
		{
			_goContent_L.SetActive(false);
			_goContent_R.SetActive(false);
			_goContent_C.SetActive(true);
		}
		else
		{
			_goContent_L.SetActive(true);
			_goContent_R.SetActive(true);
			_goContent_C.SetActive(false);
		}
	}

	public void OnOK ()
	{
		DEBUG.Log("[PopupClause][OnOK]");
		// The agreement flag is set before ClosePopup destroys the object.
		UserInfo.I.SetCheckClause(true);
		PopupManager.I.ClosePopup(gameObject);
	}

	public void OnClose()
	{
		DEBUG.Log("[OnClose]");
		PopupManager.I.ClosePopup(gameObject);
	}

	public void OnPress(GameObject goBtn)
	{
		DEBUG.Log("[OnPress]");
		
		GameObject goLabel = Defines.GetGameObjectFindChild(goBtn, "Label");
		if (goLabel)
		{
			goLabel.GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	public void OnRelease(GameObject goBtn)
	{
		DEBUG.Log("[OnRelease]");
		
		GameObject goLabel = Defines.GetGameObjectFindChild(goBtn, "Label");
		if (goLabel)
		{
			goLabel.GetComponent<UILabel>().color = new Color(0.1647f, 0.7333f, 0.9921f, 1.0f);
		}
	}

	public void OnPrev_C()
	{
		DEBUG.Log("[OnPrev_L]");

		// On the first page Prev does nothing, so the page never drops below 1.
		if (_iPageC <= 1)
			return;

		_iPageC--;
		ChangePage_C(_iPageC);
	}

	public void OnNext_C()
	{
		DEBUG.Log("[OnNext_L]");

		// At MAX_PAGE_C Next does nothing, so center pages stay within 1 to 6.
		if (_iPageC >= MAX_PAGE_C)
			return;

		_iPageC++;
		ChangePage_C(_iPageC);
	}

	public void ChangePage_C(int iPage)
	{
		_labelContent_C.text = GetClauseContent(iPage);
	}

	public void OnPrev_L()
	{
		DEBUG.Log("[OnPrev_L]");
		
		if (_iPageL <= 1)
			return;
		
		_iPageL--;
		ChangePage_L(_iPageL);
	}
	
	public void OnNext_L()
	{
		DEBUG.Log("[OnNext_L]");
		
		if (_iPageL >= MAX_PAGE_L)
			return;
		
		_iPageL++;
		ChangePage_L(_iPageL);
	}

	public void ChangePage_L(int iPage)
	{
		_labelContent_L.text = GetClauseContent(iPage);
	}

	public void OnPrev_R()
	{
		DEBUG.Log("[OnPrev_R]");
		
		if (_iPageR <= 1)
			return;
		
		_iPageR--;
		ChangePage_R(_iPageR);
	}
	
	public void OnNext_R()
	{
		DEBUG.Log("[OnNext_R]");
		
		// The right column stops at page 14.
		if (_iPageR >= MAX_PAGE_R)
			return;
		
		_iPageR++;
		ChangePage_R(_iPageR);
	}
	
	public void ChangePage_R(int iPage)
	{
		_labelContent_R.text = GetPersonalContent(iPage);
	}

	/// <summary>
	/// Asks MyGameInfo for the page's inclusive text-id range and joins each text with a trailing
	/// newline. Example: start 10 and end 12 give three lines, each ending in a newline; if the end
	/// is below the start, the loop never runs and the result is empty.
	/// </summary>
	public string GetClauseContent(int iPage)
	{
		string strContent = string.Empty;
		int iStart	= 0;
		int iEnd	= 0;

		MyGameInfo.I.GetTextIndex_Clause(iPage, out iStart, out iEnd);

		for (int iIndex = iStart; iIndex <= iEnd; ++iIndex)
		{
			string strText = MyGameInfo.I.GetText(iIndex);
			strContent += strText;
			strContent += "\n";
		}

		return strContent;
	}

	/// <summary>
	/// Works the same way as GetClauseContent but uses the personal-data page ranges.
	/// </summary>
	public string GetPersonalContent(int iPage)
	{
		string strContent = string.Empty;
		int iStart	= 0;
		int iEnd	= 0;
		
		MyGameInfo.I.GetTextIndex_Personal(iPage, out iStart, out iEnd);
		
		for (int iIndex = iStart; iIndex <= iEnd; ++iIndex)
		{
			string strText = MyGameInfo.I.GetText(iIndex);
			strContent += strText;
			strContent += "\n";
		}
		
		return strContent;
	}
	#endregion //Api

	
}
