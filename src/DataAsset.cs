/*
 * Holds categorized lists of InfoAsset entries in one serializable object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataAsset
{
    public List<InfoAsset> BGList;
    /// <summary>
    /// Nested: each inner list holds its own group of entries.
    /// </summary>
    public List<List<InfoAsset>> characterList;
    public List<InfoAsset> BGMList;
    public List<List<InfoAsset>> voiceList;
    public List<InfoAsset> endingList;
    public List<InfoAsset> textList;
    public List<InfoAsset> live2dList;
}
