/*
 * Shows the top five scores for the current song. Start blanks all five rows with "-" and requests
 * rankings from CNetwork. SettingRankUI receives the returned list, stores it and fills the rows
 * in list order. RefreshRanking only resends the request; the rows change when SettingRankUI is
 * called again.
 */
using UnityEngine;
using System.Collections.Generic;
public class RankUI : MonoBehaviour {

	public GameObject myRank;
	public GameObject[] ranks;

	private int _iBestRank;
	private int _iBestScore;

	List<RankInfo> _listRankInfo = new List<RankInfo>();

	public TextMesh _textMusicRanking;


	// Use this for initialization
	void Start () {
		_iBestRank = 0;
		_iBestScore = 0;
		_listRankInfo.Clear();
			
		_textMusicRanking.text = MyGameInfo.I.GetText (1075);

		// The loop assumes ranks holds at least five entries.
		for (int i = 0; i < 5; i++){
			ranks [i].transform.FindChild ("Id").GetComponent<TextMesh> ().text = "-";
			ranks [i].transform.FindChild ("Score").GetComponent<TextMesh> ().text = "-";
		}

			int songID = (int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID;
		CNetwork.I.ReqScoreTops(BRIVONOR.Singleton<UserInfo>.I.GetNickName() ,
			BRIVONOR.Singleton<UserInfo>.I.GetAccountID() , songID);

	}

	public void SettingRankUI(List<RankInfo> listScoreTops)
	{
		DEBUG.Log("[RankUI.SettingRankUI]");
		_listRankInfo = listScoreTops;
		Refresh();
	}

	public void Refresh()
	{
		// A list shorter than five leaves the remaining rows as they were before. Entries beyond
		// the fifth are ignored.
		int cnt = 0;
		foreach (var item in _listRankInfo)
		{
			ranks[cnt].transform.FindChild("Score").GetComponent<TextMesh>().text = Defines.GetStringCommaNum(_listRankInfo[cnt].score);
			ranks[cnt].transform.FindChild("Id").GetComponent<TextMesh>().text = _listRankInfo[cnt].nick_name;
			cnt ++;
			if(cnt >= 5)
			{
				break;
			}
		}
	}

	public void RefreshRanking()
	{		
		DEBUG.Log("[RankUI.RefreshRanking]");
		int songID = (int)BRIVONOR.Singleton<UserInfo>.I._musicinfoCurrPlay._lCurrPlayMusicNoteID;

		CNetwork.I.ReqScoreTops(BRIVONOR.Singleton<UserInfo>.I.GetNickName() ,
			BRIVONOR.Singleton<UserInfo>.I.GetAccountID() , songID);
	}
}
