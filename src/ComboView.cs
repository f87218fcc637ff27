using UnityEngine;

/// <summary>
/// Combo milestones: child 0 is the 100 combo, child 1 the 200 combo, child 2 the 300 combo.
/// </summary>
public class ComboView : MonoBehaviour
{
	/// <summary>
	/// Shows child index and hides the others; an index past the last child shows none.
	/// </summary>
	public void View(int index)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i == index);
		}
	}
}
