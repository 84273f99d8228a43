/*
 * Serializable review entry that pairs a name with message text.
 */
using System;

[Serializable]
public struct TextReviewInfo
{
    public string Name;
    public string Msg;
}
