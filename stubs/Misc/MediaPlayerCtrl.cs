// Stand-in for Easy Movie Texture's MediaPlayerCtrl (device video playback).
// Plays no video: Load/Play/Stop only keep the file name and the state; the callbacks are fields
// the SDK would call, and with no video they are never called.

using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE
    {
        NOT_READY,
        READY,
        END,
        PLAYING,
        PAUSED,
        STOPPED,
        ERROR
    }

    public delegate void VideoEnd();
    public delegate void VideoReady();
    public delegate void VideoError(int errorCode, int errorCodeExtra);

    /// <summary>The video file (set in the Inspector or by Load).</summary>
    public string m_strFileName;

    public VideoEnd OnEnd;
    public VideoReady OnReady;
    public VideoError OnVideoError;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;

    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        state = MEDIAPLAYER_STATE.READY;
    }

    public void Play()
    {
        state = MEDIAPLAYER_STATE.PLAYING;
    }

    public void Stop()
    {
        state = MEDIAPLAYER_STATE.STOPPED;
    }

    public MEDIAPLAYER_STATE GetCurrentState()
    {
        return state;
    }
}
