/*
 * Builds a Vector2 from two floats by setting the fields of a zero vector.
 */
using UnityEngine;

public struct VVector2
{
	
	public static Vector2 GetVector2( float x, float y)
	{
		Vector2 temp = Vector2.zero;
		temp.x = x;
		temp.y = y;
		return temp;
	}
	
}
