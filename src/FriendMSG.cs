/*
 * A serializable friend slot and an unmarked friend request, each holding a uid, a nickname and a
 * date string.
 */
using System;

[Serializable]
public struct GameFriend_SlotInfo
{
    public string uid;
    public string Nick;
    public string datetime;
}
public struct Request_friend
{
    public string uid;
    public string Nick;
    public string requestdate;
}
