/*
 * Holds the shared selection of the two consumable items, plus a read-start flag, in a singleton;
 * the enum values are their shop item IDs. The getters turn the flags into a yes/no, an ID string
 * or a total price.
 */
using UnityEngine;

public class ConsumableItemInfo : BRIVONOR.Singleton<ConsumableItemInfo>{
	public enum CONSUMABLE_ITEM_ID{
		LIFE=4001,PERFECT=4002
	}

	bool isLife = false;
	bool isPerfect = false;
	/// <summary>
	/// Starts true, and CleanItem sets it back to true.
	/// </summary>
	bool isReadStart = true;

	public void SetLife(bool isSelect){
		isLife = isSelect;
	}

	public bool GetIsLIfe(){
		return isLife;
	}

	public void SetPerfect(bool isSelect){
		isPerfect = isSelect;
	}

	public bool GetIsPerfect(){
		return isPerfect;
	}


	public void SetReadStart(bool state){
		isReadStart = state;
	}

	public bool GetIsReadStart(){
		return isReadStart;
	}

	public bool GetIsItem(){
		if (isLife || isPerfect)
			return true;
	
		return false;
	}

	/// <summary>
	/// The IDs are joined with no separator: life only gives "4001", perfect only "4002", both
	/// "40014002", and none gives an empty string.
	/// </summary>
	public string GetUseItemID(){
		string itemList = string.Empty;
		if (isLife) {
			itemList = ((int)ConsumableItemInfo.CONSUMABLE_ITEM_ID.LIFE).ToString();
		}
		
		if (isPerfect) {
			itemList += ((int)ConsumableItemInfo.CONSUMABLE_ITEM_ID.PERFECT).ToString();
		}
		return itemList;
	}

	/// <summary>
	/// Sums the pay_cost of each selected item from shop data, cast to int; with nothing selected
	/// the result is 0.
	/// </summary>
	public int GetPrice(){
		int price = 0;
		if (isLife) {
			ShopItemData item = GameDataManager.I.GetShopItemData ((int)ConsumableItemInfo.CONSUMABLE_ITEM_ID.LIFE);
			price += (int)item.pay_cost;
		}
		
		if (isPerfect) {
			ShopItemData item = GameDataManager.I.GetShopItemData ((int)ConsumableItemInfo.CONSUMABLE_ITEM_ID.PERFECT);
			price += (int)item.pay_cost;
		}

		return price;
	}

	public void CleanItem(){
		isLife = false;
		isPerfect = false;
		isReadStart = true;
	}
}
