/*
 * Lazily created singleton that sends billing commands to native code and holds a promotion string
 * that other code sets and reads.
 */
using UnityEngine;
//////////////////////////////////////////////////////
// 빌링 라이브러리를 관리한다

public class NativeCall_Billing
{
	private static NativeCall_Billing _Instance = null;
	public static NativeCall_Billing Instance
	{
		get
		{
			if(_Instance == null) _Instance = new NativeCall_Billing();
			return _Instance;
		}
	}

	private string	promotionData;

	public void SetPromotionData(string result)
	{
		promotionData = result;
	}

	public string GetPromotionData()
	{
		return promotionData;
	}
	
	//////////////////////////////////////////////////////////////////////////////////////
	// 빌링 결제 메소드
	public void Buy( string productID, string payload )
	{
		// The purchase attempt is counted in analytics before the native buy starts. The indicator
		// stays shown until a BillingAction callback hides it on failure or cancel.
		Indicator.Instance.Show(true);
 		
		NativeCall_GoogleAnalytics.Instance.SetEventPurchaseCount();
		
		NativeManager.Instance.Call("billing.Buy", productID, payload );
	}

	public void GetPurchases()
	{
		NativeManager.Instance.Call("billing.getPurchases");
	}

	public void RequestProductInfo()
	{
		NativeManager.Instance.Call("billing.getSkuDataList");
	}
}
