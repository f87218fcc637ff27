using UnityEngine;

/// <summary>
/// Storage slot that stores items in an inventory.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Item that should be observed.
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			// With no storage set, the slot shows as empty.
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// When an item is placed into the slot, try to store it.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without storage, the item is handed back unchanged.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
