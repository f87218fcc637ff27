/*
 * Keeps one persistent manager that instantiates screen prefabs from arrayPrefab by PREFAB_INDEX
 * and tracks the live copies, so they can be destroyed one at a time or all at once. Static
 * wrappers reach the object through Instance. ChangePrefab and RemovePrefabAll clear popups first,
 * and ChangePrefab replaces every live screen with a single new one. curPrefabIndex records the
 * latest screen. Awake loads the start screen, then the game data, then sets the device type.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSystemManager : MonoBehaviour
{
	#region variable

	/// <summary>
	/// Copies made by _LoadPrefab and _ChangePrefab. The remove methods destroy objects from this
	/// list and drop them from it.
	/// </summary>
	private List<GameObject> arrayActiveInstance = new List<GameObject>();
	public static PREFAB_INDEX curPrefabIndex = PREFAB_INDEX.NONE;

	/// <summary>
	/// Set in the inspector or through InitPrefab. Awake loads this screen unless it is NONE.
	/// </summary>
	public PREFAB_INDEX startPrefabIndex = PREFAB_INDEX.NONE;
	/// <summary>
	/// Indexed by the byte value of PREFAB_INDEX, so the slot order must follow the enum, with slot
	/// 0 lining up with NONE.
	/// </summary>
	public GameObject[] arrayPrefab;

	#endregion

	/// <summary>
	/// The byte values 0 to 21 double as arrayPrefab indices. RESULT is 17, which matters for
	/// LoadPrefab.
	/// </summary>
	public enum PREFAB_INDEX : byte
	{
		NONE,
		INTRO,					//인트로
		LOAD,					//로드
		TITLE,					//타이틀
		MAIN_INFO,				//메인 패시브 정보
		BOTTOM_INFO,			//기능 메뉴창
		ALBUM,					//앨범
		STAGE,					//스테이지
		ARCADE,					//아케이드,
		BATTLE,					//대결
		READY_STAGE,			//준비
		READY_ARCADE,			//준비
		READY_PK,				//준비
		READY_TOSS,				//준비
		READY_ALBUM,			//준비
		GAMELOAD,				//게임로드
		GAME,					//게임
		RESULT,					//결과
		CARD_STORE,				//카드
		POPUP,					//공용팝업

		TUTORIAL_POPUP,			//튜토리얼 전용팝업
		LOGIN_POPUP,			//로그인 전용팝업
	};

	public static MainSystemManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(MainSystemManager)) as MainSystemManager;

				if(instance == null)
				{
					GameObject container = new GameObject("MainSystemManager");
					instance = container.AddComponent<MainSystemManager>();
				}
			}
			return instance;
		}
	}

	private static MainSystemManager instance = null;

	public static MainSystemManager I
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(MainSystemManager)) as MainSystemManager;

				if(instance == null)
				{
					GameObject container = new GameObject("MainSystemManager");
					instance = container.AddComponent<MainSystemManager>();
				}
			}
			return instance;
		}
	}


	void Awake ()
	{
		// The getter may already have stored this object before Awake.
		if (instance == null || instance == this)
		{
			instance = this;
			if (instance.transform.childCount != 0)
			{
				Debug.LogError("You should not attach anything to the MainSystemManager object.");
			}
			if (Application.isPlaying) Object.DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Debug.Log("Discarding unnecessary MainSystemManager instance.");
			// Only this component is destroyed. Its GameObject stays in place.
			Destroy(this);
			return;
		}

		// The start screen is instantiated before game data is loaded below. A manager the getter
		// made has no start screen.
		if (startPrefabIndex != PREFAB_INDEX.NONE) _LoadPrefab(startPrefabIndex);

		//게임정보 로드
		BRIVONOR.Singleton<GameDataManager>.I.LoadGameData();
		//디바이스 타입 지정
		BRIVONOR.Singleton<UserInfo>.I._eOSType = OS_TYPE.ANDROID;
	}

	private GameObject _LoadPrefab(PREFAB_INDEX prefabIndex)
	{
		Debug.Log("loading prefab - " + prefabIndex);

		Vector3 pos = arrayPrefab[(byte)prefabIndex].transform.localPosition;
		// AngleAxis with an angle of 0 gives the identity rotation. _ChangePrefab instead copies
		// the prefab's own local rotation.
		GameObject loadObject = Instantiate(arrayPrefab[(byte)prefabIndex], pos, Quaternion.AngleAxis(0, Vector3.one)) as GameObject;
		loadObject.SetActive(true);

		arrayActiveInstance.Add(loadObject);

		return loadObject;
	}

	private GameObject _ChangePrefab(PREFAB_INDEX prefabIndex)
	{
		MonoBehaviour.print("change prefab - " + prefabIndex);
		_RemovePrefabAll();
		GameObject prefab = arrayPrefab[(byte)prefabIndex];
		Vector3 pos = prefab.transform.localPosition;
		Quaternion rot = prefab.transform.localRotation;
		GameObject loadObject = Instantiate(arrayPrefab[(byte)prefabIndex], pos, rot) as GameObject;
		loadObject.SetActive(true);

		arrayActiveInstance.Add(loadObject);

		return loadObject;
	}

	private void _RemovePrefabAll()
	{
		Debug.Log("remove prefab all");

		// i is never advanced. Each pass removes element 0 until the list is empty.
		for (int i = 0; i < arrayActiveInstance.Count; )
		{
			GameObject obj = arrayActiveInstance[0];
			Destroy(obj);
			arrayActiveInstance.Remove(obj);
		}

		// Forces a collection and asks Unity to unload assets that are no longer referenced.
		// _RemovePrefab does the same.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	private void _RemovePrefab(PREFAB_INDEX prefabIndex)
	{
		GameObject deleteObj = null;

		for (int i = 0; i < arrayActiveInstance.Count; i++)
		{
			string name = arrayActiveInstance[i].name;
			// Instantiated copies get names such as "Name(Clone)", so only the text before the
			// first '(' is compared with the prefab's name. If several copies match, the last one
			// in the list is the one removed.
			string[] names = name.Split('(');

			name = names[0];

			if (name.Equals(arrayPrefab[(byte)prefabIndex].name))
			{
				deleteObj = arrayActiveInstance[i];
			}
		}

		// When no copy matches, nothing is destroyed, but the collection and unload below still
		// run.
		if (deleteObj)
		{
			Destroy(deleteObj);
			arrayActiveInstance.Remove(deleteObj);
			Debug.Log("remove prefab - " + prefabIndex);
		}

		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	public static void InitPrefab(PREFAB_INDEX prefabIndex)
	{
		// Only sets the field. Awake is the only shown reader, so the value counts only if it is
		// set before that manager's Awake runs.
		MainSystemManager.Instance.startPrefabIndex = prefabIndex;
	}

	public static GameObject LoadPrefab(PREFAB_INDEX prefabIndex)
	{
		// Only indices 0 to 17 (up to RESULT) update curPrefabIndex. Loading CARD_STORE or any
		// popup prefab keeps the current screen index.
		if (prefabIndex <= PREFAB_INDEX.RESULT)
			curPrefabIndex = prefabIndex;

		return MainSystemManager.Instance._LoadPrefab(prefabIndex);
	}

	/// <summary>
	/// Changes the prefab.
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="prefabIndex">Prefab index.</param>
	public static GameObject ChangePrefab(PREFAB_INDEX prefabIndex)
	{
		PopupManager.I.RemovePopupAll();
		// Unlike LoadPrefab, any index updates curPrefabIndex here.
		curPrefabIndex = prefabIndex;

		return MainSystemManager.Instance._ChangePrefab(prefabIndex);
	}

	/// <summary>
	/// remove prefab.
	/// </summary>
	public static void RemovePrefabAll()
	{
		PopupManager.I.RemovePopupAll();

		MainSystemManager.Instance._RemovePrefabAll();
	}

	/// <summary>
	/// remove prefab.
	/// </summary>
	public static void RemovePrefab(PREFAB_INDEX prefabIndex)
	{
		MainSystemManager.Instance._RemovePrefab(prefabIndex);
	}

	/// <summary>
	/// Only ALBUM is handled, and any other value does nothing. All screens are cleared, then
	/// MAIN_INFO, BOTTOM_INFO and ALBUM are stacked in that order.
	/// </summary>
	public void MoveScene(PREFAB_INDEX eScene)
	{
		switch(eScene)
		{
		case PREFAB_INDEX.ALBUM:
			RemovePrefabAll( );

			LoadPrefab( PREFAB_INDEX.MAIN_INFO );
			LoadPrefab( PREFAB_INDEX.BOTTOM_INFO );
			LoadPrefab( PREFAB_INDEX.ALBUM );
			GameObject.Find( "BGMAudio" ).GetComponent<BGM>( ).Play( BGM_INDEX.BASE );
			EffectSound.Instance.PlayEffectSound( SOUND_INDEX.POPUP_CLOSE );
			BGM.Instance.Play( BGM_INDEX.BASE );
			break;
		}
	}

	/// <summary>
	/// Hides the indicator and rebuilds the same three-screen album layout as MoveScene(ALBUM). It
	/// then starts the base music and marks the network as no longer connecting.
	/// </summary>
	public void LoginFinish()
	{
		Indicator.I.Hide( );
		
		RemovePrefabAll( );
		
		LoadPrefab( PREFAB_INDEX.MAIN_INFO );
		LoadPrefab( PREFAB_INDEX.BOTTOM_INFO );
		LoadPrefab( PREFAB_INDEX.ALBUM );

		BGM.Instance.Play( BGM_INDEX.BASE);
		CNetwork.I.setIsConnecting( false );
	}
}
