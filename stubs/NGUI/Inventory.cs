// Stand-in for NGUI's inventory example (UIItemSlot, UIItemStorage, InvGameItem, InvBaseItem, InvEquipment, InvDatabase).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);
}

public class UIItemStorage : MonoBehaviour
{
	Dictionary<int, InvGameItem> _dicItems = new Dictionary<int, InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		InvGameItem item;
		return _dicItems.TryGetValue(slot, out item) ? item : null;
	}

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		InvGameItem prev = GetItem(slot);
		_dicItems[slot] = item;
		return prev;
	}
}

public class InvBaseItem
{
	public enum Slot { }

	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { }

	public Quality quality;
	public int itemLevel = 1;

	InvBaseItem _baseItem;

	/// <summary>
	/// The id is ignored, and baseItem gives only the item passed here, unlike NGUI, which keeps
	/// the id and looks up the base item through InvDatabase.FindByID when none was passed.
	/// </summary>
	public InvGameItem(int id, InvBaseItem bi)
	{
		_baseItem = bi;
	}

	internal InvBaseItem baseItem { get { return _baseItem; } }
}

public class InvEquipment : MonoBehaviour
{
	Dictionary<InvBaseItem.Slot, InvGameItem> _dicItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	// Puts the item in its base item's slot and returns what was there.
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return _dicItems.TryGetValue(slot, out item) ? item : null;
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvGameItem prev = GetItem(slot);
		_dicItems[slot] = item;
		return prev;
	}
}

public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The live databases in the scene.
	public static InvDatabase[] list
	{
		get
		{
			Object[] objs = FindObjectsOfType(typeof(InvDatabase));
			InvDatabase[] dbs = new InvDatabase[objs.Length];
			for (int i = 0; i < objs.Length; ++i) dbs[i] = (InvDatabase)objs[i];
			return dbs;
		}
	}

	// The id is (database index << 16) | item index.
	public static InvBaseItem FindByID(int id)
	{
		InvDatabase[] dbs = list;
		int db = id >> 16;
		int index = id & 0xFFFF;
		// NGUI matches each database's databaseID and each item's id16 instead of these list
		// positions.
		if (db < 0 || db >= dbs.Length) return null;
		List<InvBaseItem> dbItems = dbs[db].items;
		return (dbItems != null && index < dbItems.Count) ? dbItems[index] : null;
	}
}
