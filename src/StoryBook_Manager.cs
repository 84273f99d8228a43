/*
 * Lazily provides one StoryBook_Manager, reusing any found in the scene or else creating a new
 * GameObject that carries one.
 */
using UnityEngine;

public class StoryBook_Manager : MonoBehaviour 
{
	private static StoryBook_Manager s_Instance = null;
	public static StoryBook_Manager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(StoryBook_Manager)) as StoryBook_Manager;
			}

			if (s_Instance == null)
			{
				GameObject obj = new GameObject("StoryBook_Manager");
				s_Instance = obj.AddComponent(typeof(StoryBook_Manager)) as StoryBook_Manager;
			}

			return s_Instance;
		}
	}
	
	
	
	// Use this for initialization
	void Start () 
	{
		
		
	}


	/// <summary>
	/// Only clears the cached reference; the next access searches or creates again.
	/// </summary>
	public void Release()
	{
		s_Instance = null;
	}

	

}
