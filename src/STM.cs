/*
 * Lazily creates a single shared instance that loads sprites, textures and text by path, caching
 * sprites and textures in dictionaries keyed by that path. Callers build a URL with PATH_SA_Path,
 * then pass it to the getters; text is never cached. Creating the instance keeps the screen awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class STM {
    private static STM instance;
    Dictionary<string, AF_SPRITE_DATA> Dic_Sprite = new Dictionary<string, AF_SPRITE_DATA>();
    Dictionary<string, Texture> Dic_Texture = new Dictionary<string, Texture>();
	
	private STM() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}
	public static STM I{
		get{
			if (instance == null)
			{
				instance = new STM();
			}
			return instance;
		}
	}
	
    public string PATH_SA_Path(string _filePath)
    {
        if( Application.platform == RuntimePlatform.Android)
        {
            // On Android the streaming assets path is used without a file scheme prefix.
            return (Application.streamingAssetsPath + "/" + _filePath);
        }else{
            return ("file://" + Application.streamingAssetsPath + "/" + _filePath);
        }
    }

    public AF_SPRITE_DATA GetResourct_Sprite(string _filePath)
    {
        if (Dic_Sprite.ContainsKey(_filePath))
        {
            // A cached entry that compares equal to null is dropped and loaded again rather than
            // returned.
            if(Dic_Sprite[_filePath] == null)
            {
                Dic_Sprite.Remove(_filePath);
            }else{
                return Dic_Sprite[_filePath];
            }
        }
        
        var _t = new AF_SPRITE_DATA(_filePath);
        // Empty results are not cached, so a later call with the same path tries to load again.
        if (_t.isEmpty)
        {
            return null;
        }

        Dic_Sprite.Add(_filePath, _t);

        return Dic_Sprite[_filePath];
    }

    public Texture GetResourct_Texture(string _filePath)
    {
        if (Dic_Texture.ContainsKey(_filePath))
        {
            if (Dic_Texture[_filePath] == null)
            {
                // A destroyed Unity texture compares equal to null, so its stale entry is evicted
                // and fetched anew.
                Dic_Texture.Remove(_filePath);
            }
            else {
                return Dic_Texture[_filePath];
            }
        }

        WWW www = new WWW(_filePath);
        // Spins until the request finishes, so the call blocks its thread for the whole download.
        while (!www.isDone)
        {}

        Dic_Texture.Add(_filePath, www.texture);
        return Dic_Texture[_filePath];
    }
    public string GetResourct_String(string _filePath)
    {
        WWW www = new WWW(_filePath);
        while (!www.isDone)
        { }

        return www.text;
    }
}
