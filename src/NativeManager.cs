/*
 * Bridges to an Android Java singleton. Awake fetches that singleton once and marks the manager
 * initialised. Call then turns each argument into a string, joins them with '|' and passes the
 * command and that string to the Java object's request method.
 */
using UnityEngine;

public class NativeManager : MonoBehaviour 
{
	static NativeManager _Instance = null;
	public static NativeManager Instance
	{
		get
		{	
			if(_Instance == null)
			{
				// The instance is looked up in the scene rather than created, so a NativeManager
				// object must already exist.
				_Instance = FindObjectOfType<NativeManager>();
			}
			
			return _Instance;
		}
	}
	
	
	
	public string promotioncode;
	
	
	
	void Awake()
	{
		
		DontDestroyOnLoad(gameObject);
		
		
		AndroidProxyClass = new AndroidJavaClass("com.cyrotix.nativemanager.NativeManager");	
		
		try
		{
			AndroidProxy = AndroidProxyClass.CallStatic<AndroidJavaObject> ("getInstance");
			
			if(AndroidProxy != null)
			{
				isInit = true;
			}
		}
		finally
		{
			if (AndroidProxyClass != null) 
				AndroidProxyClass.Dispose();
		}
		
		
		
		
	}
	
	AndroidJavaClass AndroidProxyClass;
	AndroidJavaObject AndroidProxy;
	
	bool isInit = false;
	public bool GetIsInit(){ return isInit; }
	

	public string Call(string command,  params System.Object[] args)
	{
		
		if (!isInit)
			return null;

		string[] strArgs = new string[args.Length];
		int i = 0;
		foreach(System.Object arg in args)
			strArgs[i++] = arg.ToString();
		
		return AndroidProxy.Call<string> ("request", command, string.Join("|", strArgs));
	}
}
