using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script, when attached to an object, will allow the object to be clicked to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		
		// Only the first database is used, and it must exist.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int max = 12;

		int rand = Random.Range(0, items.Count);
		InvBaseItem bi = items[rand];
		// The list position is passed as the item ID.
		InvGameItem item = new InvGameItem(rand, bi);
		// Quality ranges from 0 to 11, because the maximum is excluded.
		item.quality = (InvGameItem.Quality)Random.Range(0, max);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
