/*
 * Drives a timed flower-catching minigame as a scene singleton. Start prepares the model and shows
 * the ready panel, and Flower_Start resets the model, switches music and asks the model to spend a
 * heart. While isPlay is set, Update advances the timer, spawns a flower every delayTime through
 * playUpdate, sends the remaining time to the model and runs its raycast. At LimitTime, Update
 * stops play and starts the model's timeOut. Pooled flowers, point labels and one hit effect are
 * handed out for reuse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class FlowerCatch_Control : MonoBehaviour
{
	public static FlowerCatch_Control instance;

	public FlowerCatch_Model MODEL;
	
	[HideInInspector]public string[] type = new string[]{"flower1","flower2","flower3","flower4","flower5"};
	[HideInInspector]public readonly float LimitTime = 30F;
	[HideInInspector]public int addScore = 10;
	
	[HideInInspector]public string thisTarget;
	[HideInInspector]public int targetCount;
	[HideInInspector]public int score;
	
	public float moveSpeed = 2.4f;
	[HideInInspector]public float delayTime = 0.34f;
	
	
	[HideInInspector]public Vector3[] wrapPoints;
	[HideInInspector]public int wrapIndex;
	
	[HideInInspector]public int rightCount;
	[HideInInspector]public int backupFlowerCnt = 6;
	
	[HideInInspector]
	public Camera cam;
	
	[HideInInspector]
	public bool isPlay;
	
	private float timer;
	[HideInInspector]
	public List<string> genFlowers;
	
	public ParticleSystem hitEffect;

	private float spawntimer;

	/// <summary>
	/// instance lets other objects reach the controller; Release clears it.
	/// </summary>
	void Awake()
	{
		instance = this;
		cam = GameObject.Find("Camera").GetComponent<Camera>();
		// backupFlowerCnt only sets the list's starting capacity, not a limit.
		genFlowers = new List<string>(backupFlowerCnt);
		
		hitEffect.gameObject.SetActive(false);
	}
	IEnumerator Start()
	{
		if (MODEL == null) {
			Debug.LogError("gamePlay가 널입니다.");
		}
		
		StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_lobby", 0.35f));

		MODEL.Init();
		MODEL.bgAnims();
		yield return new WaitForSeconds(0.2f);

		if (StoryMenu.instance != null) {
			StoryMenu.instance.gameObject.SetActive(false);
		}
		MODEL.On_ReadyPanel();
	}
	
	public void Flower_Start()
	{	
		MODEL.Reset();
		timer = 0.0f;
		
		StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_minigame", 0.35f));
		MODEL.request_HeartUse();
	}
	IEnumerator Play()
	{
		isPlay = true;
		timer = 0.0f;
		score = 0;
		
		// Spawns on a fixed WaitForSeconds cadence; the loop ends once timer, advanced in Update,
		// reaches LimitTime.
		while(timer < LimitTime)
		{
			yield return new WaitForSeconds(delayTime);
			MODEL.wrapFlower(MODEL.getWarpPoint(),moveSpeed);
		}
	}
	
	public void GamePaused()
	{
		Debug.Log("게임 일시 정지시킴");
		isPlay = false;
		
		MODEL.onPausePanel();
	}
	
	void Update()
	{
		if(isPlay)
		{
			// Example: at timer 29.9 the model shows 0.1. On the frame timer passes 30 it shows 0,
			// and timeOut starts once because isPlay is cleared first.
			timer += Time.smoothDeltaTime;
			
			if(timer > LimitTime)
			{
				isPlay = false;
				MODEL.set_LimitTimer(0.0f);
				StartCoroutine(MODEL.timeOut());
				return;
			}
			playUpdate();

			MODEL.set_LimitTimer(LimitTime - timer);
			
			
			
			MODEL.Update_RayCast_Device();
		}
	}
	void playUpdate()
	{
		if(isPlay.Equals(true))
		{
			spawntimer += Time.smoothDeltaTime;
			
			// Resetting to zero drops the overshoot, so spawns come slightly less often than every
			// 0.34 s, about 88 in 30 s.
			if(spawntimer > delayTime)
			{
				MODEL.wrapFlower(MODEL.getWarpPoint(),moveSpeed);
				spawntimer = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Returns the first inactive pooled flower, or null when all are in use.
	/// </summary>
	public FlowerObject getFlowerObject()
	{
		for (int j=0; j<MODEL.UI.flowerObject.Length; j++)
		{
			if(MODEL.UI.flowerObject[j].gameObject.activeInHierarchy.Equals(false))
			{
				return MODEL.UI.flowerObject[j];
			}
		}
		
		return null;
	}
	public UILabel getPointLabel()
	{
		for (int j=0; j<MODEL.UI.pointLabels.Length; j++)
		{
			if(MODEL.UI.pointLabels[j].gameObject.activeInHierarchy.Equals(false))
			{
				return MODEL.UI.pointLabels[j];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Rewinds the particle and its sound when already playing, so each hit restarts both at the
	/// new position.
	/// </summary>
	public void PlayHitEffect(Vector3 pos)
	{
		Debug.logger.Log(pos);
		
		if(hitEffect.gameObject.activeInHierarchy.Equals(false))
		{
			hitEffect.gameObject.SetActive(true);
		}
		
		hitEffect.transform.localPosition = pos;
		
		if(hitEffect.isPlaying)
		{
			hitEffect.time = 0;
		}
		hitEffect.Play();
		
		AudioSource hitEffect_Audio = hitEffect.GetComponent<AudioSource>();
		if(hitEffect_Audio.isPlaying){
			
			hitEffect_Audio.time = 0;
		}

		hitEffect_Audio.Play();
	}
	
	/// <summary>
	/// Pops the current scene entry, releases the model, clears references, then destroys this
	/// component and its GameObject.
	/// </summary>
	public void Release()
	{
		AManager.GetManager().SceneStack.Peek().Pop();

		if (MODEL != null) {
			MODEL.Release();
		}
		instance = null;
		MODEL = null;
		wrapPoints = null;
		hitEffect = null;
		Destroy(this);
		Destroy(gameObject);
	}
}
