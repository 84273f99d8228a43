/*
 * Serializable position in a book: chapter and scene indices plus a playing flag.
 */
using System;

[Serializable]
public struct BookInfomation
{
    public int chapterIdx;
    public int sceneIdx;
    public bool isplaying;
}
