/*
 * Handles URL loader callbacks; a failed load logs one fixed message, whatever the id or error.
 */
using UnityEngine;

public class MusicLoader : UrlLoaderDelegate
{
	public MusicLoader(){

	}

	public void OnProgressLoad(int id, WWW www){
		if( id == 1 )
		{ 
		}
	}
	
	public void OnFailLoad(int id, string error){
		Debug.Log("Failed to load a asset bundle");
	}
	
	public void OnCompleteLoad(int id, WWW www){
		if( id == 1 )
		{ 
			
		}
	}
	
}
