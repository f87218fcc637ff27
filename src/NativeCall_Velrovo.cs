/*
 * Forwards the home, shop and market navigation commands to NativeManager.Call through one lazily
 * created instance, ignoring any reply.
 */
using UnityEngine;


public class NativeCall_Velrovo
{
	static NativeCall_Velrovo _Instance = null;
	public static NativeCall_Velrovo Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = new NativeCall_Velrovo();
			}
			
			return _Instance;
		}
	}
	
	public void CallHome()
	{
		NativeManager.Instance.Call("velrovo.callHome");

	}
	
	public void CallShop()
	{
		NativeManager.Instance.Call("velrovo.callShop");
	}

	public void CallMarket()
	{
		NativeManager.Instance.Call("velrovo.callMarket");
	}

}
