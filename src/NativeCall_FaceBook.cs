/*
 * Lazily created singleton that forwards Facebook commands to NativeManager; checkSession returns
 * the native reply as a string.
 */
using UnityEngine;

public class NativeCall_FaceBook
{
	private static NativeCall_FaceBook _Instance = null;
	public static NativeCall_FaceBook Instance
	{
		get
		{
			if(_Instance == null) _Instance = new NativeCall_FaceBook();
			return _Instance;
		}
	}
	
	public string checkSession()
	{
		return NativeManager.Instance.Call("facebook.checkSession");
	}
	
	public void login(DelegateHandler OnLogin = null)
	{
		NativeManager.Instance.Call("facebook.login");
	}
	
	public void logOut()
	{
		NativeManager.Instance.Call("facebook.logout");
	}

	public void sendPost(string msg)
	{
		NativeManager.Instance.Call("facebook.sendPost", msg);
	}

	public void sendLinkPost(string path, string msg)
	{
		// A link post is sent only when the session check answers exactly "true". Otherwise login
		// is started and this post is dropped, so the caller has to post again after login.
		if( checkSession().Equals ("true") )
		{
			NativeManager.Instance.Call("facebook.sendLinkPost", path, msg);
		}
		else
		{
			login();
		}
		
	}
	
	public void screenshotPostDialog(string path, string msg)
	{
		NativeManager.Instance.Call("facebook.screenshotPostURL", path, msg);
	}
	
	public void invitation()
	{
		NativeManager.Instance.Call("facebook.invitation");
	}
}
