/*
 * Holds the user's option settings and the option screen's root component. OptionData is a
 * serializable record of volumes, speed, toggles and a version string, with plain setters. Option
 * registers itself as the static instance in Awake, adds a model component and finds the UI and
 * the name-swap panel. Start loads the saved data into the UI, opens it and pushes OPTION onto the
 * submenu stack; Close waits for the model to close before tearing everything down.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Jalrato;



[Serializable]
public class OptionData
{
    public float bgmValue;
    public float voiceValue;
    public float speedValue;
    public bool effectVolumeOnOff;
    public bool pushOnOff;
    public string version; 

    /// <summary>
    /// When arguments are omitted, the defaults are bgm 0.4, voice 1, speed 1, effect and push on,
    /// and an empty version.
    /// </summary>
    public OptionData(string _id, string _name, float bgm = 0.4f, float voice = 1, 
        float speed = 1, bool effect = true, bool push = true, string ver="")
    {
        bgmValue = bgm;
        voiceValue = voice;

        speedValue = speed;
        effectVolumeOnOff = effect;
        pushOnOff = push;
        version = ver;
    }

    /// <summary>
    /// The setters store values as given, with no range checks.
    /// </summary>
    public void set_bgm(float vol)
    {
        bgmValue = vol;
    }

    public void set_voice(float vol)
    {
        voiceValue = vol;
    }

    public void set_speed(float vol)
    {
        speedValue = vol;
    }

    public void set_effect(bool stat)
    {
        effectVolumeOnOff = stat;
    }

    public void set_push(bool stat)
    {
        pushOnOff = stat;
    }

    public void set_verstion(string ver)
    {
        version = ver;
    }
}

namespace Jalrato
{
	public class Option : MonoBehaviour
	{
		public static Option instance = null;

        public Option_Model MODEL
        { get; set; }

        public Option_UI UI
        { get; set; }

        public Option_Swapname swapName
        {
            get;
            set;
        }

		void Awake()
        {
			// Option_Model reaches its UI through this instance, so it must be set before the
			// model is used.
			instance = this;

            MODEL = transform.FindChild("Model").gameObject.AddComponent<Option_Model>();
            UI =    transform.FindChild("Option/UI").gameObject.GetComponent<Option_UI>();
            swapName = UI.transform.FindChild("Name Panel").GetComponent<Option_Swapname>();
        }
		
		void Start () 
        {
            MODEL.set_LoadData();
            StartCoroutine(Open());
            AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.OPTION);
		}

        public IEnumerator Open()
        {
            yield return StartCoroutine(MODEL.Open());
        }

		public IEnumerator Close()
		{
			yield return StartCoroutine(MODEL.Closed());
            Release();
		}

        /// <summary>
        /// Clears the static instance first, then releases the model and UI, then destroys both
        /// this component and its game object.
        /// </summary>
        void Release()
        {
            instance = null;
            MODEL.Release();
            MODEL = null;

            UI.Release();
            UI = null;

            Destroy(this);
            Destroy(gameObject);
        }
	}
}
