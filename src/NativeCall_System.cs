/*
 * Exposes device queries and a few device actions through one lazily created instance. Each method
 * forwards a fixed "system." command through NativeManager.Call and returns its string reply,
 * which is null while NativeManager is not initialised.
 */
using UnityEngine;

public class NativeCall_System
{
	static NativeCall_System _Instance = null;
	public static NativeCall_System Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = new NativeCall_System();
			}
			
			return _Instance;
		}
	}

	public string getOsVersion()
	{
		return NativeManager.Instance.Call ("system.getOsVersion");
	}
	
	public string getDeviceModel()
	{
		return NativeManager.Instance.Call ("system.getDeviceModel");
	}
	
	public string getDeviceBrand()
	{
		return NativeManager.Instance.Call ("system.getDeviceBrand");
	}
	
	public string getDeviceLanguage()
	{
		return NativeManager.Instance.Call ("system.getDeviceLanguage");
	}
	
	public string getMacAddress()
	{
		return NativeManager.Instance.Call ("system.getMacAddress");
	}
	
	public string getNetworkCountry()
	{
		// This is the only query that post-processes the reply: it lower-cases it, so it relies on
		// NativeManager returning a non-null string.
		return NativeManager.Instance.Call ("system.getNetworkCountry").ToLower();
	}
	
	public string getDeviceId()
	{
		return NativeManager.Instance.Call ("system.getDeviceId");
	}
	
	public string getMediaDelay()
	{
		return NativeManager.Instance.Call ("system.getMediaDelay");
	}
	
	public string getVersion()
	{
		return NativeManager.Instance.Call ("system.getVersion");
	}

	public string playSound(string path)
	{
		return NativeManager.Instance.Call ("system.playSound", path);
	}

	public void SetNotification(string title, string msg)
	{
		// Title and message reach the native side joined as one "title|msg" string, and the reply
		// is discarded.
		NativeManager.Instance.Call ("system.setNotification", title, msg);
	}

}
