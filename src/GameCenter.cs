/*
 * Handles the native Game Center login result. "fail" and "cancel" lead to offline login, and
 * "cancel" also sets the offline-login flag first. Any other result is read as "playerId|name": it
 * puts CNetwork online, reconciles the saved custom info and requests the app version.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour
{
	public void LoginCallback( string result )
	{
		DEBUG.Log("[LoginStep #2][GameCenter.LoginCallback]");
		
		if(result == "fail" ) { ProcessOfflineLogin(); return; }
		if(result == "cancel" ) { UserInfo.I.SetOfflineLogin(true); ProcessOfflineLogin(); return; }
		
		string[] tokens = result.Split('|');
		// A result without '|' hides the indicator and returns without going online or finishing
		// login.
		if(tokens.Length < 2)
		{
			DEBUG.LogError("[Login Result is failed]");
			Indicator.I.Hide();
			return;
		}
		
		string pid = tokens[0];
		string name = tokens[1];

		CNetwork.I._strPlayerID = pid;
		CNetwork.I._strNickName = name;		
		
		CNetwork.I.SetOnline(true);
		
		// The custom info must be loaded before the comparison below reads its account_id.
		UserInfo.I.LoadCustomInfo();
		
		if(CNetwork.I._strPlayerID == UserInfo.I._customInfo.account_id)
		{
			if(CNetwork.I._strNickName != UserInfo.I.GetNickName())
			{
				UserInfo.I._customInfo.nickname = CNetwork.I._strNickName;
				UserInfo.I.SaveCustomInfo();
			}
		}
		else
		{
			// For a different player, an empty stored account adopts the new IDs through
			// ChangeCustomInfo, while a different stored account is replaced through
			// InitCustomInfo.
			if(System.String.IsNullOrEmpty(UserInfo.I._customInfo.account_id))
			{
				UserInfo.I.ChangeCustomInfo(CNetwork.I._strPlayerID, CNetwork.I._strNickName);
				UserInfo.I.SaveCustomInfo();
			}
			else
			{
				UserInfo.I.InitCustomInfo(CNetwork.I._strPlayerID, CNetwork.I._strNickName);
				UserInfo.I.SaveCustomInfo();
			}
		}
		
		CNetwork.I.ReqAppVersion();
	}

	public void IOSLoginErrorCallback( string result )
	{
		DEBUG.Log("[IOSLoginErrorCallback]");
	}

	public void ProcessOfflineLogin()
	{
		CNetwork.I.SetOnline(false);
		
		UserInfo.I.LoadCustomInfo();
		UserInfo.I.SettingCustomInfoOffline();
		
		MainSystemManager.I.LoginFinish();
	}
	
	public void GamecenterLogoutProcess( string msg )
	{
		UserInfo.I.SetOfflineLogin(true);
		
		MainSystemManager.ChangePrefab(MainSystemManager.PREFAB_INDEX.LOAD);
	}
}
