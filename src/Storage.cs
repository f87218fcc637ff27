/*
 * Keeps a pool of instances of one prefab, split into a stored list of idle items and an enabled
 * list of items handed out. Init fills the stored list up front. Get moves an item from stored to
 * enabled and activates it, and Store deactivates an item and moves it back. Clear destroys every
 * instance in both lists and sets both lists to null.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------
//스토리지에다가 객체를 저장할 수 있는걸 만들려고 했었음
//-------------------------------------------------------

public class Storage<T> where T: Component
{
	public delegate void DelegateInit (T item);
	public delegate void DelegateClear (T item);

	private DelegateInit _OnInit;
	
	private GameObject prefab;
	private List<T> storageList;
	private List<T> enableList;
	
	public Storage()
	{
		storageList = new List<T>();
		enableList = new List<T>();
	}
	
	public void Init( GameObject _prefab, int DEFAULT_COUNT, DelegateInit OnInit = null)
	{
		_OnInit = OnInit;

		prefab = _prefab;

		for( int i = 0; i < DEFAULT_COUNT ; ++i)
		{
			T item = Generate();
			storageList.Add(item);
		}
	}
	
	/// <summary>
	/// Clones the prefab under the prefab's own parent and returns its T component, so the prefab
	/// must carry T. The callback given to Init runs once for each new instance, including ones Get
	/// creates later.
	/// </summary>
	private T Generate()
	{
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		go.transform.parent = prefab.transform.parent;
		
		T item = go.GetComponent<T>();

		if( _OnInit != null ) 
		{
			_OnInit(item);
		}

		return item;
	}

	public T Get() 
	{		
		T item = null;
		
		if( storageList.Count > 0) 
		{	
			// Takes the first stored item. When the stored list is empty, Get grows the pool with
			// a fresh instance instead of failing.
			item = storageList[0];
			storageList.Remove(item);
		}
		else
		{	
			item = Generate();
		}			

		enableList.Add(item);
		item.gameObject.SetActive(true);

		return item;
	}

	public void Store(T item)
	{
		item.gameObject.SetActive(false);

		enableList.Remove(item);
		storageList.Add(item);
	}

	public int GetDisableCount() 
	{
		return storageList.Count;
	}

	public T GetDisableItem(int index)
	{
		return storageList[index];
	}

	public int GetEnableCount() 
	{
		return enableList.Count;
	}

	public T GetEnableItem(int index)
	{
		return enableList[index];		
	}

	public void Clear(DelegateClear OnClear = null)
	{
		foreach( T item in storageList ) 
		{
			if( OnClear != null )
			{
				OnClear(item);
			}

			GameObject.Destroy(item.gameObject);
		}

		foreach( T item in enableList )
		{
			if( OnClear != null )
			{
				OnClear(item);
			}

			GameObject.Destroy(item.gameObject);
		}

		storageList.Clear();
		storageList = null;

		enableList.Clear();
		enableList = null;
	}

}
