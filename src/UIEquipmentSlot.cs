using UnityEngine;

/// <summary>
/// Equipment slot that stores equipped items.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item that should be observed.
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			// With no equipment set, the slot shows as empty.
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// When an item is placed into the slot, try to equip it.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the item is returned unchanged and not equipped.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
