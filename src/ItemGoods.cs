/*
 * Plain value record for one goods entry, each field an auto-property; cnt is kept as a string,
 * and ToString prints every field except cnt.
 */
using UnityEngine;

public struct ItemGoods
{
    public int id
    {
        get;
        set;
    }
    public string name
    {
        get;
        set;
    }
    public int kind
    {
        get;
        set;
    }
    public int pow
    {
        get;
        set;
    }
    public string img
    {
        get;
        set;
    }
    public string caption
    {
        get;
        set;
    }
    public string cnt
    {
        get;
        set;
    }

    public override string ToString()
    {
        return string.Format("id:{0}, name:{1}, kind:{2}, pow:{3}, img:{4} , caption:{5}", id, name, kind, pow, img, caption);
    }
}
