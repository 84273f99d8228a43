/*
 * Keeps a list of instantiated copies of one prefab under a scene object named "objectpool Panel"
 * and hands out inactive ones, growing the list when allowed. The static instance finds or creates
 * the component; setPooling must run before GetPooledObject, and Release clears the list and
 * destroys the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPooling : MonoBehaviour {

	public GameObject pooledObject;
	public int pooledAmount = 6;
	
	public bool willGrow = true;
	private static ObjectPooling current;
	private List<GameObject> pooledObjects;
	
	private GameObject poolparent;
	
	public static ObjectPooling instance
	{
	    get 
	    {
			if(current == null)
			{
				current = GameObject.FindObjectOfType(typeof(ObjectPooling)) as ObjectPooling;
			}
			
			if(current == null)
			{
				GameObject container = new GameObject("ObjectPooling");
				current = container.AddComponent(typeof(ObjectPooling)) as ObjectPooling;
			}
			
		    	return current;
	    	}
	    
	    set
	    {
	    	current = value;
	    }
	}
	
	
	
	void OnDestroy()
	{
		instance = null;
	}
	

	

	/// <summary>
	/// Replaces any earlier list and needs "objectpool Panel" to exist in the scene, since its
	/// transform is used without a check.
	/// </summary>
	public void setPooling(GameObject _obj, int count = 10)
	{
		GameObject _parent = GameObject.Find("objectpool Panel");
		pooledObject = _obj;
		
		
		pooledObjects = new List<GameObject>();
		for(int i = 0; i < count; ++i)
		{
			GameObject obj = (GameObject)GameObject.Instantiate(pooledObject);
			obj.transform.parent = _parent.transform;
			obj.transform.localScale = VVector3.GetVector3(1,1,1);
			obj.SetActive(false);
		
			pooledObjects.Add(obj);
		}
	}
	
	/// <summary>
	/// Objects are not activated here, so the caller must activate one before the next call or the
	/// same object comes back; null is returned only when every object is active and willGrow is
	/// false.
	/// </summary>
	public GameObject GetPooledObject()
	{
		for(int i = 0;  i < pooledObjects.Count; ++i)
		{
			if(!pooledObjects[i].activeInHierarchy)
			{
				return pooledObjects[i];
			}
		}
		
		if(willGrow)
		{
			// Grown objects are parented and rescaled like the initial ones.
			GameObject _parent = GameObject.Find("objectpool Panel");
			GameObject obj = (GameObject)Instantiate(pooledObject);
			obj.transform.parent = _parent.transform;
			obj.transform.localScale = VVector3.GetVector3(1,1,1);

			pooledObjects.Add(obj);
			return obj;
		}
		
		return null;
	}

	public void Release()
	{
		instance = null;
		pooledObject = null;
		
		if (pooledObjects != null)
		{
		    for (int i = 0; i < pooledObjects.Count; i++)
		    {
		        pooledObjects[i] = null;
		    }

		    pooledObjects.Clear();
		    pooledObjects = null;
		}
		
		Destroy(this);
		Destroy(gameObject);
	}
}
