/*
 * Loads the skin asset bundles one part at a time, from part 0 up to SKIN_PARTS.MAX - 1, and hands
 * the collected main assets to a SkinLoaderDeleagte. Each part's bundle is read from a cached
 * .assetbundle file when one exists, or otherwise downloaded with the part index as the loader id.
 * Either path ends in CheckNext, which stores the asset and starts the next part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRIVONOR;
using UnityEngine;

public class SkinLoader : MonoBehaviour, UrlLoaderDelegate
{
	/// <summary>
	/// Appended to every bundle name: skin type 2 gives "skin2_" plus the lowercased part name plus
	/// "_103".
	/// </summary>
	private const int skinVersion = 103;
	
	private SkinLoaderDeleagte _skinDelegate;
	private Dictionary<int, UnityEngine.Object> _dicSkin = new Dictionary<int, UnityEngine.Object>();
	private float[] progress = new float[(int)SKIN_PARTS.MAX];
	private bool[] baseFallback = new bool[(int)SKIN_PARTS.MAX];
	
	public void LoadSkin(SkinLoaderDeleagte skinDelegate)
	{
		_skinDelegate = skinDelegate;
		LoadSkin(0);
	}
	
	private void LoadSkin(int index)
	{
		string url = string.Empty;
		string bundle = string.Empty;

		long lMusicNoteID = UserInfo.I._musicinfoCurrPlay._lCurrPlayMusicNoteID;
		MusicNoteData data = MyGameInfo.I.GetMusicNoteData(lMusicNoteID);
		// Without note data, the base skin number 0 is used for every part.
		if (data == null)
		{
			DEBUG.Log("[LoadSkin][MusicNoteData is failed]");
			bundle = "skin0_" + ((SKIN_PARTS)index).ToString().ToLower() + "_" + skinVersion;
		}
		else
		{
			bundle = "skin" + (int)UserInfo.I.GetCurrSkin((SKIN_PARTS)index) + "_" + ((SKIN_PARTS)index).ToString().ToLower() + "_" + skinVersion;
		}
		
		if (FileManager.CheckFile(bundle + ".assetbundle"))
		{
			StartCoroutine(LoadFromFile(bundle + ".assetbundle", index));
		}
		else
		{
			url = MyGameInfo.I.GetURL_Skin(bundle, UserInfo.I.GetCurrSkin((SKIN_PARTS)index) == SKIN_TYPE.BASE);
			DEBUG.Log("[LoadSkin][SkinURL:{0}]", url);
			UrlLoader skin = gameObject.AddComponent<UrlLoader>();
			skin.LoadUrl(index, url, this); //index = SkinPartsIndex
		}
	}
	
	private IEnumerator LoadFromFile(string name, int index)
    {
        byte[] bytes = FileManager.Instance.LoadBytes(name);
        AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(bytes);

        yield return request;

        CheckNext(request.assetBundle, index);
    }
	
	public void OnProgressLoad(int id, WWW www)
	{
		// The reported value is the mean over all parts, so parts loaded from file or not yet
		// started count as 0, and finished downloads keep their last value.
		progress[id] = www.progress;

		float p = 0;
		for (int i = 0; i < progress.Length; i++)
		{
			p += progress[i];
		}
		p /= progress.Length;

		_skinDelegate.OnProgressSkinLoader(p);
	}
	
	public void OnCompleteLoad(int id, WWW www)
	{
		if ((int)UserInfo.I.GetCurrSkin((SKIN_PARTS)id) != 0)
		{
			string path = "skin" + (int)UserInfo.I.GetCurrSkin((SKIN_PARTS)id) + "_" + ((SKIN_PARTS)id).ToString().ToLower() + "_" + skinVersion;
			if (!FileManager.CheckFile(path))
			{
			}
		}
		
		CheckNext(www.assetBundle, id);
	}
	
	private void CheckNext(AssetBundle bundle, int index)
	{
		// Dictionary.Add throws if a part index arrives twice; Unload(false) frees the bundle but
		// keeps the loaded asset.
		_dicSkin.Add(index, bundle.mainAsset);
		int next = index + 1;
		bundle.Unload(false);
		
		if (next < (int)SKIN_PARTS.MAX)
		{
			LoadSkin(next);
		}
		
		// The delegate gets the dictionary after part index 4 is stored.
		if (index == 4)
		{
			_skinDelegate.OnResultSkinLoader(_dicSkin);
		}
	}
	
	public void OnFailLoad(int id, string error)
	{
		Debug.LogError("skin" + id + error);
		// A part that fails to download is taken once from the base skin shipped with the game,
		// so the chain goes on.
		if (!baseFallback[id] && UserInfo.I.GetCurrSkin((SKIN_PARTS)id) != SKIN_TYPE.BASE)
		{
			// Marks the part so that a second failure starts no further load; a part that was
			// already on the base skin starts none either.
			baseFallback[id] = true;
			UrlLoader skin = gameObject.AddComponent<UrlLoader>();
			skin.LoadUrl(id, MyGameInfo.I.GetURL_Skin("skin0_" + ((SKIN_PARTS)id).ToString().ToLower() + "_" + skinVersion, true), this);
		}
	}
}
