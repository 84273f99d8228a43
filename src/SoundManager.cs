/*
 * Owns three AudioSources for music, effects and voice, and loads clips from Resources or from
 * asset bundle files located through AManager's document paths. Voice and BGM try Resources first
 * and fall back to a bundle, PlayNoise uses bundles only, and playEffectAudio uses Resources only.
 * Each bundle is unloaded with false right after its main asset is taken, so the extracted clip
 * stays usable while the bundle is released. Voice and BGM volumes are read from AManager's user
 * option data each time a clip starts.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource BGMAudio;
    public AudioSource EffectAudio;
    public AudioSource voiceAudio;

	public delegate void delegateEffectAudio();
	public SoundManager.delegateEffectAudio CallBackEffectAudio;

    private string[] bgmFiles;

    private string filename = string.Empty;

	private void Start()
	{
		Debug.logger.Log(JalratoDebug.START, this.name + " / SoundManager");
	}

	public void PlayNoise(bool onoff, string path = null, bool isLoop = false)
	{
		if (onoff)
		{
            // For example, a path of "rain" looks up "SFX/rain.unity3d" under the documents
            // folder.
            string filePath = "SFX/" + path + ".unity3d";
            string mPath = AManager.getPathForDocumentsFile_2(filePath);
            Debug.logger.Log(mPath);
            // Existence is checked and the bundle is loaded with the same getPathForDocumentsFile_2
            // path.
            if (File.Exists(mPath))
            {
                // The bundle is read synchronously from the local file.
                AssetBundle bundle = AssetBundle.LoadFromFile(mPath);
                EffectAudio.clip = (bundle.mainAsset as AudioClip);
                EffectAudio.loop = isLoop;
                bundle.Unload(false);
            }
            else
            {
                Debug.logger.Log("file not found");
            }
            Resources.UnloadUnusedAssets();
            // Play runs even when the file was missing, so the clip the source already held plays
            // again with its earlier loop setting.
            EffectAudio.Play();
        }
		else
		{
			if (EffectAudio.isPlaying)
			{
				EffectAudio.Stop();
			}
			// With the clip cleared, a later Play that loads nothing new stays silent.
			EffectAudio.clip = null;
		}
	}


	public void playEffectAudio(string path)
	{
		Debug.logger.Log(path);
		AudioClip audioClip = Resources.Load<AudioClip>("Audio/Effect/"+path);
		EffectAudio.clip = (audioClip);
        Resources.UnloadUnusedAssets();
        EffectAudio.Play();
	}


	public void StopEffectAudio()
	{
		EffectAudio.Stop();
	}

	public void setBgmVolume(float _value)
	{
		BGMAudio.volume = _value;
	}

	public IEnumerator StopBGM()
	{
		// Disabling the source stops playback at once; the 0.2 second wait only delays callers
		// that yield on this coroutine.
		BGMAudio.enabled = false;
		BGMAudio.clip = null;
		yield return new WaitForSeconds(0.2f);
	}

	public void PlayVoice(string path)
	{
        string voicePath = "Voice/";
        int num = 6;
        // Checks the first six TargetsName values in order and stops at the first whose lowercase
        // name appears in path, adding that name in its enum spelling as a subfolder; with no
        // match, the bundle is looked up directly under Voice/.
        for (int i = 0; i < num; i++)
        {
            string text = ((ENUM_GROUP.TargetsName)i).ToString().ToLower();
            if (path.Contains(text))
            {
                voicePath = voicePath + ((ENUM_GROUP.TargetsName)i).ToString() + "/";
                break;
            }
        }
        // The Resources lookup uses path without the target subfolder, which only the bundle
        // fallback adds.
        AudioClip audioClip = Resources.Load<AudioClip>("Voice/"+path);
        Resources.UnloadUnusedAssets();
        if (audioClip == null)
        {
            string mPath = AManager.getPathForDocumentsFile_2(voicePath + path + ".unity3d");
            Debug.logger.Log(mPath);
            if (File.Exists(mPath))
            {
                AssetBundle bundle = AssetBundle.LoadFromFile(mPath);
                audioClip = (bundle.mainAsset as AudioClip);
                bundle.Unload(false);
            }
            else
            {
                Debug.logger.Log("file not found");
            }
        }
        if (audioClip != null)
        {
            voiceAudio.clip = (audioClip);
            // The volume is read on each call, so option changes apply to the next voice line
            // played.
            voiceAudio.volume = AManager.GetManager().Userinfo.optionData.voiceValue;
            voiceAudio.loop = false;
            voiceAudio.Play();
        }
	}

	public void StopVoice()
	{
		if (voiceAudio.isPlaying)
		{
			voiceAudio.Stop();
		}
	}

	/// <summary>
	/// Runs as a coroutine because the bundle fallback has to wait for a WWW load.
	/// </summary>
	public IEnumerator playBGM(string path, float delay = 0.35f)
	{
		AudioClip clip = Resources.Load<AudioClip>("Audio/BGM/"+path);
        Resources.UnloadUnusedAssets();

        if (clip == null)
        {
            string BundleURL = AManager.getPathForDocumentsFile_2("BGM/" + path + ".unity3d");
            // Existence is checked with the getPathForDocumentsFile_2 form, but the load uses the
            // getPathForDocumentsFile form of the same relative path.
            if (File.Exists(BundleURL))
            {
                BundleURL = AManager.getPathForDocumentsFile("BGM/" + path + ".unity3d");

                Debug.logger.Log(BundleURL);

                using (WWW www = new WWW(BundleURL))
                {
                    yield return www;

                    AssetBundle bundle = www.assetBundle;
                    clip = (bundle.mainAsset as AudioClip);
                    bundle.Unload(false);
                }
            }
            else
            {
                Debug.logger.Log("file not found");

                // A missing bundle ends the coroutine without touching BGMAudio, so any music
                // already playing continues.
                yield break;
            }
        }

        if (clip != null)
        {
            BGMAudio.clip = clip;
            // Re-enables the source in case StopBGM disabled it.
            BGMAudio.enabled = true;
            BGMAudio.volume = AManager.GetManager().Userinfo.optionData.bgmValue;
            BGMAudio.loop = true;

            if (BGMAudio.clip != null)
            {
                BGMAudio.Play();
            }
        }
		yield break;
	}

	private void OnDestroy()
	{
		this.BGMAudio = null;
		this.EffectAudio = null;
	}
}
