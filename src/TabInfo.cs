/*
 * Serializable tab descriptor that holds only an item type, named through a using alias.
 */
using System;
using UnityEngine;
using ENUM_ITEMTYPE = ENUM_GROUP.ITEMTYPE;



[Serializable]
public struct TabInfo
{
    public ENUM_ITEMTYPE type;
}
