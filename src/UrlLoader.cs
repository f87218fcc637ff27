using UnityEngine;
using System.Collections;

public class UrlLoader : MonoBehaviour 
{
	private UrlLoaderDelegate _delegate;
	
	private int id;
	
	private string bundleUrl;
	private int version;
	
	private WWW www;
		
	/// <summary>
	/// Versioned load goes through the Unity cache. The overload without a version always
	/// downloads.
	/// </summary>
	public void LoadUrl( int _id, string _bundleUrl, int _version, UrlLoaderDelegate __delegate )
	{
		Debug.Log("load AssetBundles");
		
		id = _id;
		bundleUrl = _bundleUrl;
		version = _version;
		_delegate = __delegate;
		
		www = null;

		// A load still running on this loader reads the fields set above, so it is stopped.
		StopAllCoroutines();
		StartCoroutine( DownloadAndCache() );
	}

	public void LoadUrl( int _id, string _bundleUrl, UrlLoaderDelegate __delegate )
	{
		Debug.Log("load AssetBundles");
		
		id = _id;
		bundleUrl = _bundleUrl;
		version = 0;
		_delegate = __delegate;
		
		www = null;
		
		StopAllCoroutines();
		StartCoroutine( NonCachingLoad() );
	}
	
	// Update is called once per frame
	private void Update() 
	{
		// Reports progress every frame while a request is live. Nulling www after completion stops
		// the reports.
		if( _delegate != null && www != null )
		{
			_delegate.OnProgressLoad(id, www);
		}
	}

	public WWW GetWWW()
	{
		return www;
	}
	
	IEnumerator NonCachingLoad()
	{
		// Only spaces are escaped; other characters are passed through unchanged.
		bundleUrl = bundleUrl.Replace(' '.ToString(), "%20");
		
		Debug.Log("bundle url - " + bundleUrl);
		
		www = new WWW(bundleUrl);
		
		yield return www;
		
		if( www.error != null )
		{
			if( _delegate != null )
			{
				_delegate.OnFailLoad(id, www.error);
			}
			
			www.Dispose();
			www = null;
			yield break;
		}
		else
		{
			if( _delegate != null )
			{
				// The WWW is disposed as soon as this callback returns, so the delegate must take
				// its data during the call.
				_delegate.OnCompleteLoad(id, www);
			}
			
			www.Dispose();
			www = null;
		}		
	}
	
	IEnumerator DownloadAndCache()
	{
		bundleUrl = bundleUrl.Replace(' '.ToString(), "%20");
		
		Debug.Log("bundle url - " + bundleUrl);
		
		// Wait for the Caching system to be ready
		if( Caching.enabled )
		{
			while( !Caching.ready )
			{
				yield return null;
			}
			
			Debug.Log("WWW.LoadFromCacheOrDownload");
			
			// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
			www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
		}
		else
		{
			// With caching disabled, version is ignored and the bundle is downloaded every time.
			www = new WWW(bundleUrl);
		}
		
		yield return www;
		
		if( www.error != null )
		{
			if( _delegate != null )
			{
				_delegate.OnFailLoad(id, www.error);
			}
			
			www.Dispose();
			www = null;
			yield break;
		}
		else
		{
			if( _delegate != null )
			{
				_delegate.OnCompleteLoad(id, www);
			}
			
			www.Dispose();
			www = null;
		}
	}
}
