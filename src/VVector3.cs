/*
 * Builds a Vector3 from three floats by setting the fields of a zero vector.
 */
using UnityEngine;

public struct VVector3
{
    public static Vector3 GetVector3( float x, float y, float z)
    {
        Vector3 temp = Vector3.zero;
        temp.x = x;
        temp.y = y;
        temp.z = z;
        return temp;
    }
	
}
