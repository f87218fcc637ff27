using UnityEngine;

/// <summary>
/// This script, when attached to an object, will result in the specified items being automatically added
/// to the the InvEquipment script on the same object. The InvEquipment script will be added automatically.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;
	
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Random.Range with int bounds excludes the maximum, so quality is 0 to 11.
			int max = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int key = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(key);
				
				if (bi != null)
				{
					InvGameItem item = new InvGameItem(key, bi);
					item.quality = (InvGameItem.Quality)Random.Range(0, max);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + key);
			}
		}
		// Runs once, even for an empty list, and then removes only this component.
		Destroy(this);
	}
}
