/*
 * Lazily created singleton whose methods each send one ad-network show command through
 * NativeManager. The AdMob callback chains these calls when a network reports failure.
 */
using UnityEngine;
// 광고 라이브러리를 관리한다.
public class NativeCall_Admob
{
	private static NativeCall_Admob _Instance = null;
	public static NativeCall_Admob Instance
	{
		get
		{
			if(_Instance == null) _Instance = new NativeCall_Admob();
			return _Instance;
		}
	}

	public void ShowAdMob() {
		NativeManager.Instance.Call("admob.show");
	}

	public void ShowVungle() {
		NativeManager.Instance.Call("vungle.show");
	}

	public void ShowAdClolony() {
		NativeManager.Instance.Call("adcolony.show");
	}
}
