using System;
using System.Reflection;
using UnityEngine;

public partial class Defines
{
	/// <summary>
	/// Lookup tables for KeyIndex, one entry per key position, so each table's length must equal
	/// its key count.
	/// </summary>
	private static int[] key3_index	= new int[] { 0, 1, 0 };
	private static int[] key4_index	= new int[] { 0, 1, 0, 1 };
	private static int[] key5_index	= new int[] { 1, 0, 1, 0, 1 };

	#region - Alocate -

	/// <summary>
	/// Sets the parent.
	/// </summary>
	/// <param name="goParent">Go parent.</param>
	/// <param name="goChild">Go child.</param>
	public static void SetParent(GameObject goParent, GameObject goChild) {
		// Forwards to the Transform overload, so the same local-space rule applies.
		SetParent(goParent.transform, goChild.transform);
	}
	/// <summary>
	/// Sets the parent.
	/// </summary>
	/// <param name="trParent">Tr parent.</param>
	/// <param name="trChild">Tr child.</param>
	public static void SetParent(Transform trParent, Transform trChild) {
		// worldPositionStays is false, so the child keeps its local position, rotation and scale
		// and moves into the new parent's space instead of holding its world placement.
		trChild.SetParent(trParent, false);
	}

	#endregion

	#region - Verify -

	/// <summary>
	/// Verify the specified obj.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="T">T.</param>
	public static bool VERIFY<T>(T obj) {
		if(obj == null) {
			Debug.LogError(string.Format("[obj] is null."));
			obj.GetType();

			return false;
		}

		return true;
	}

	#endregion

	#region - GetGameObjectFromChild -

	/// <summary>
	/// Gets the game object from child.
	/// </summary>
	/// <returns>The game object from child.</returns>
	/// <param name="goRoot">Go root.</param>
	/// <param name="strName">String name.</param>
	public static GameObject GetGameObjectFromChild(GameObject goRoot, string strName) {
		GameObject goRet = null;
		// GetComponentsInChildren includes goRoot itself and skips inactive objects. The first
		// name match in hierarchy order is returned, and null when there is none.
		Transform[] transForms = goRoot.GetComponentsInChildren<Transform>();
		foreach(Transform transForm in transForms) {
			GameObject go = transForm.gameObject;
			if(go.name == strName) {
				goRet = go;
				break;
			}
		}

		return goRet;
	}

	#endregion

	#region - GetGameObjectFromParent -

	/// <summary>
	/// Gets the game object from parent.
	/// </summary>
	/// <returns>The game object from parent.</returns>
	/// <param name="goRoot">Go root.</param>
	/// <param name="strName">String name.</param>
	public static GameObject GetGameObjectFromParent(GameObject goRoot, string strName) {
		GameObject goRet = null;
		// Walks from goRoot upward with goRoot included, so the nearest matching ancestor is
		// returned, and null when there is none.
		Transform[] transForms = goRoot.GetComponentsInParent<Transform>();
		foreach(Transform transForm in transForms) {
			GameObject go = transForm.gameObject;
			if(go.name == strName) {
				goRet = go;
				break;
			}
		}

		return goRet;
	}

	#endregion

	#region - GetGameObjectFindChild -

	/// <summary>
	/// Gets the game object from child.
	/// </summary>
	/// <returns>The game object from child.</returns>
	/// <param name="goRoot">Go root.</param>
	/// <param name="strName">String name.</param>
	public static GameObject GetGameObjectFindChild(GameObject goRoot, string strName) {
		GameObject goRet = null;
		// Searches direct children only. A name containing '/' is taken as a path to a deeper
		// child.
		Transform transForm = goRoot.transform.FindChild(strName);
		if(transForm) {
			goRet = transForm.gameObject;
		}

		return goRet;
	}

	#endregion

	#region - Debug -

	public static string GetMethodName(MethodBase method) {
		// Gives "Type.Method", e.g. "Defines.SetText" for the SetText method.
		string strMethodName = string.Format("{0}.{1}", 
			method.ReflectedType.Name
			, method.Name
			);
		return strMethodName;
	}

	#endregion

	#region - SetText -

	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="strText">String text.</param>
	/// <param name="strObjectName">String object name.</param>
	public static void SetText(GameObject go, string strText, string strObjectName = null) {
		// A null or empty name falls back to the child called "Text". SetSprite and SetLabel do
		// the same with "Sprite" and "Label".
		if(string.IsNullOrEmpty(strObjectName)) {
			strObjectName = "Text";
		}

		GameObject goText = Defines.GetGameObjectFindChild(go, strObjectName);
		Defines.VERIFY(goText);

		// The named child must carry a TextMesh. SetSprite needs a tk2dBaseSprite and SetLabel a
		// UILabel.
		goText.GetComponent<TextMesh>().text = strText;
	}

	#endregion

	#region - SetSprite -

	/// <summary>
	/// Sets the sprite.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="strImgName">String image name.</param>
	/// <param name="strObjectName">String object name.</param>
	public static void SetSprite(GameObject go, string strImgName, string strObjectName = null) {
		if(string.IsNullOrEmpty(strObjectName)) {
			strObjectName = "Sprite";
		}

		GameObject goSprite = Defines.GetGameObjectFindChild(go, strObjectName);
		Defines.VERIFY(goSprite);
		
		goSprite.GetComponent<tk2dBaseSprite>().SetSprite(strImgName);
	}

	#endregion

	#region - SetLabel -

	/// <summary>
	/// Sets the label.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="strText">String text.</param>
	/// <param name="strObjectName">String object name.</param>
	public static void SetLabel(GameObject go, string strText, string strObjectName = null) {
		if(string.IsNullOrEmpty(strObjectName)) {
			strObjectName = "Label";
		}

		GameObject goLabel = Defines.GetGameObjectFindChild(go, strObjectName);
		Defines.VERIFY(goLabel);

		goLabel.GetComponent<UILabel>().text = strText;
	}

	#endregion

	#region - String -

	public static string GetStringCommaNum(int score) {
		// Inserts a comma before the last 3 and the last 6 digits: 1234567 gives "1,234,567" and
		// 12345 gives "12,345". Values below 1000, negatives included, come back unchanged.
		string strScore = string.Empty + score;
		if(score >= 1000) {
			char[] charArray = strScore.ToCharArray();
			string strRet = string.Empty;
			for(int i = 0; i < charArray.Length; ++i) {
				strRet += charArray[i];
				if(i == charArray.Length - 4) {
					strRet += ",";
				}
				else if(i == charArray.Length - 7) {
					strRet += ",";
				}
			}

			return strRet;
		}

		return strScore;
	}

	public static string GetDoubleDigitsNum(int num) {
		if(num < 10) {
			// Pads one zero below 10: 7 gives "07", 12 gives "12".
			return "0" + num;
		}

		return string.Empty + num;
	}

	#endregion

	#region - Count -

	/// <summary>
	/// Gets the count total key.
	/// </summary>
	/// <returns>The count total key.</returns>
	/// <param name="music_data">Music_data.</param>
	public static int GetCountTotalKey(MusicData music_data) {
		int iCountTotalKey = 0;
		// Adds 1 for each 3 in include_key and 3 for each 4 or 5, e.g. {3, 4, 5} gives 7. Any
		// other value is logged and adds nothing.
		foreach(int iUsingKey in music_data.include_key) {
			switch(iUsingKey) {
			case 3:
				iCountTotalKey += 1;
				break;
				
			case 4:
				iCountTotalKey += 3;
				break;
				
			case 5:
				iCountTotalKey += 3;
				break;
				
			default:
				DEBUG.LogError("[UsingKey Data is failed][Key:{0}]", iUsingKey);
				break;
			}
		}
		
		return iCountTotalKey;
	}
	#endregion

	public static int KeyIndex(int maxCount, int keyIndex)
	{
		// keyIndex must be from 0 to maxCount - 1 or the array access throws. For example,
		// KeyIndex(5, 0) is 1 and KeyIndex(4, 3) is 1. Counts other than 3, 4 or 5 give 0.
		if( maxCount == 3 ) {
			return key3_index[keyIndex];
		} else if( maxCount == 4 ) {
			return key4_index[keyIndex];
		} else if( maxCount == 5 ) {
			return key5_index[keyIndex];
		} else {
			return 0;
		}
	}

}
