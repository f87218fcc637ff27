/*
 * Receives purchase results from native billing as '|'-separated strings and sends them to
 * CNetwork for server verification, using the item ID already held in CNetwork._iItemID. Malformed
 * results hide the indicator and stop. A cancel hides it and logs an analytics event, and product
 * info updates shop item prices.
 */
using UnityEngine;
using System.Collections.Generic;


public class BillingAction : MonoBehaviour
{
	string appstore_transactionReceipt = "non";

	// IOS
	public void Receive_Appstore( string msg )
	{
		// Needs at least three fields, receipt token first and cost second. The cost is parsed as
		// a long and printed back, so "tok|0120|x" sends "120". A non-numeric cost hides the
		// indicator and sends nothing.
		DEBUG.Log("[Receive_Appstore]");
		string[] tokens = msg.Split ('|');
		
		if(tokens.Length < 3)
		{
			DEBUG.LogError("[ResultData is failed]");
			Indicator.I.Hide();
			return;
		}
		
		string token = tokens[0];
		
		long tmpCost = -1;
		if( !long.TryParse( tokens[1], out tmpCost )) { Indicator.I.Hide(); return; }
		
		string cost = tmpCost.ToString();
		
		CNetwork.I.ReqPurchaseVerify_IOS ( UserInfo.I.GetNickName(), UserInfo.I.GetAccountID(), CNetwork.I._iItemID, cost, token );
	}

	// ANDROID INAPP
	public void Receive_Google( string msg )
	{
		// Needs purchase data and signature as the first two fields and passes both on unchanged.
		DEBUG.Log("[Receive_Google]");
		string[] tokens = msg.Split ('|');
		
		if(tokens.Length < 2)
		{
			DEBUG.LogError("[ResultData is failed]");
			Indicator.I.Hide();
			return;
		}
		
		string purchaseData = tokens[0];
		string signature = tokens[1];
		
		CNetwork.I.ReqPurchaseVerify_AOS (UserInfo.I.GetNickName(), UserInfo.I.GetAccountID(), CNetwork.I._iItemID, purchaseData, signature );
	}

	// ANDROID Promotion
	public void Receive_GooglePromotion( string result )
	{
		// Fields are product ID, purchase data and signature. Only the two promotion IDs are
		// verified, as item IDs 1019 and 1020; any other product sends no request and leaves the
		// indicator untouched.
		DEBUG.Log("[Receive_Google]");
		string[] tokens = result.Split ('|');
		
		if(tokens.Length < 3)
		{
			DEBUG.LogError("[ResultData is failed]");
			Indicator.I.Hide();
			return;
		}
		
		string productID = tokens[0];
		string purchaseData = tokens[1];
		string signature = tokens[2];
	
		if( productID.Equals("google_promotion01") )
		{
			// 컨슘 서버에 요청
			CNetwork.I.ReqVerifyPromotion (purchaseData, signature, UserInfo.I.GetAccountID(), 1019);
		}
		else if( productID.Equals("google_promotion02") )
		{
			// 컨슘 서버에 요청
			CNetwork.I.ReqVerifyPromotion (purchaseData, signature, UserInfo.I.GetAccountID(), 1020);
		}
	}
	
	// 결제 취소
	public void Receive_BillingCancel( string msg )
	{
		DEBUG.Log("[Receive_Appstore:{0}]", msg );
		Indicator.Instance.Hide();
		
		NativeCall_GoogleAnalytics.Instance.SetEventPurchaseCanceled();
	}
	
	// AOS 결제 정보 가져오기
	public void Receive_ProductInfo( string result )
	{
		// The result is a JSON list of products. Each known product ID gets its store price and
		// currency code written onto its ShopItemData, and unknown IDs are logged and skipped. A
		// null or empty result changes nothing.
		DEBUG.Log("[Receive_ProductInfo]");

		if( string.IsNullOrEmpty(result) ) return;
		
		DEBUG.Log(result);
			
		List<ProductInfo> infoList = MomoJson.DeserializeList<ProductInfo>(result);
		foreach(ProductInfo info in infoList)
		{
			ShopItemData itemData = GameDataManager.I.GetShopItemData_FromProductID(info.productId);
			if(itemData == null) { DEBUG.Log("[ProducntInfo][Setting failed:{0}]", info.productId); continue; }
			
			itemData.product_price = info.price;
			itemData.price_currency_code = info.price_currency_code;
		}	
	}
}
