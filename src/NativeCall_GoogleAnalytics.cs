/*
 * Lazily created singleton that reports screens, events and purchases to native analytics. Each
 * event method funnels into SendEvent with enum names as category and action. All three native
 * calls are skipped when CNetwork is on the test server.
 */
using UnityEngine;

public class NativeCall_GoogleAnalytics
{
	private static NativeCall_GoogleAnalytics _Instance = null;
	public static NativeCall_GoogleAnalytics Instance
	{
		get
		{
			if(_Instance == null) _Instance = new NativeCall_GoogleAnalytics();
			return _Instance;
		}
	}

	/// <summary>
	/// Screens are sent by name, so SetScreen(SCREENTYPE.TITEL) reports the string "TITEL", and
	/// renaming a member changes the reported screen.
	/// </summary>
	public enum SCREENTYPE {

		TITEL = 0,
		ALBUM,
		READ,
		MULTY,
		GAME
	}

	//과목. 대분류 (ex Music , Book, ScreenView, EBook, booklist, Popup, Setting... etc)  
	private enum CATEGORY
	{
		/// <summary>
		/// Like ACTION below, these are sent only as their names, such as "SHOP", so renaming a
		/// member changes the reported data.
		/// </summary>
		ALBUM =0,
		MULTYPLAY,
		SHOP,
	};
	
	//활동. 대분류 내의 액션 type (ex Play, Order, Reservation... etc)
	private enum ACTION
	{
		STARTGAME = 0,
		RESULTGAME,
		STARTMULTIPLAY,
		PURCHASE,
	};
	
	public void SetScreen( SCREENTYPE type )
	{
		if (!CNetwork.I._bTestServer) NativeManager.Instance.Call("analytics.setScreen", type.ToString() );
	}

	private void SendEvent(string category, string action, string label, int value)
	{
		// The value is always sent as text, and methods with no numeric value pass -1.
		if ( !CNetwork.I._bTestServer)
		{
			NativeManager.Instance.Call("analytics.sendEvent", category, action, label, value.ToString());
		}
	}

	// 게임을 시작했을 때
	public void SetEventStartGame( string title, string key, int level )
	{
		// For title "Song", key "4" and level 3, this sends ALBUM, STARTGAME, "Title: Song Key: 4"
		// and "3".
		SendEvent(CATEGORY.ALBUM.ToString(), ACTION.STARTGAME.ToString(), "Title: "+title + " Key: "+key, level );
	}
	
	// 게임이 끝났을 때
	public void SetEventResultGame( string title, string grade, bool isComplete)
	{
		// The bool is concatenated as "True" or "False", giving a label such as "Title: Song
		// Grade: S isComplete: True".
		SendEvent(CATEGORY.ALBUM.ToString(), ACTION.RESULTGAME.ToString(), "Title: "+title + " Grade: "+grade + " isComplete: "+isComplete, -1 );
	}
	
	// 멀티 게임시
	public void SetEventMultyPlay()
	{
		SendEvent(CATEGORY.MULTYPLAY.ToString(), ACTION.STARTMULTIPLAY.ToString(), "StartMultiPlay", -1 );
	}
	
	// 구매했을 때
	public void SetEventPurchaseDisc( int value)
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "Disc", value );
	}

	public void SetEventPurchaseDia( int value)
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "Dia", value );
	}
	
	// 광고 끝까지 보고 dia를 1얻는다. 이때 호출
	public void SetEventShowAD()
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "ShowAd", -1 );
	}
	
	// 버튼 눌러 광고를 본다.
	public void SetEventShowADFinished()
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "ShowAdFinished", -1 );
	}
	
	// 취소 했을 때
	public void SetEventPurchaseCanceled()
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "CancelCount", -1 );
	}
	
	// 구매를 시도했을 때
	public void SetEventPurchaseCount()
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "PurchaseCount", -1 );
	}
	

	
	public void SetEventConsumableLife()
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "Consumable_Life", -1 );
	}

	public void SetEventConsumablePerfect()
	{
		SendEvent(CATEGORY.SHOP.ToString(), ACTION.PURCHASE.ToString(), "Consumable_Perfect", -1 );
	}
	// Ecommerce
	public void SetEcommerce( string product_id, string product_name, float price)
	{
		// Unlike SendEvent, this passes the price to the native call as a float rather than as
		// text.
		if(!CNetwork.I._bTestServer) NativeManager.Instance.Call("analytics.ecommerce", product_id, product_name, price );
	}
}
