using UnityEngine;

/// <summary>
/// Simple script offering the coded ability to attach game items to a specific location within the model (if any).
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified item to this attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab keeps the current child; a null prefab removes it, and null is then
		// returned.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform trans = mChild.transform;
				trans.parent = t;
				// Resetting the local values after parenting sets the child exactly on this point
				// with unit scale.
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
