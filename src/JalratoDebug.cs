/*
 * Builds colored rich-text tags for Debug.Log prefixes once, in the static constructor, so every
 * tag is ready on first access to the class.
 */
using UnityEngine;


public static class JalratoDebug
{

	/// <summary>
	/// Colored Debug.Log Strings.
	/// </summary>
	public static string CLIENT, SERVER, FILE, JSON, FUNC, EVENT, VALUE, START;
	
	static JalratoDebug()
	{
		string[] enumVars = new[] {
			"CLIENT", "SERVER", "FILE", "JSON", "FUNC", "EVENT", "VALUE", "START"
		};
		
		string[] enumColors = new[] {
			"orange", "lime", "yellow", "purple", "cyan", "magenta", "white", "red"
		};
		
		// The name array, the color array and the switch cases are all matched by index, so they
		// must stay in the same order; index 0 gives CLIENT = "<color=orange>CLIENT</color>".
		for (int i = 0; i < enumVars.Length; i++)
		{
			enumVars[i] = string.Format("<color={1}>{0}</color>", enumVars[i], enumColors[i]);
			switch (i)
			{
				case 0: CLIENT = enumVars[i]; break;
				case 1: SERVER = enumVars[i]; break;
				case 2: FILE = enumVars[i]; break;
				case 3: JSON = enumVars[i]; break;
				case 4: FUNC = enumVars[i]; break;
				case 5: EVENT = enumVars[i]; break;
				case 6: VALUE = enumVars[i]; break;
				case 7: START = enumVars[i]; break;
			}
		}
	}
	
}
