/*
 * Plays thunder after each lightning strike. It subscribes to a LightningLightEffect, or destroys
 * its own object if none is assigned or active. Each strike starts a coroutine that randomizes
 * volume and pitch, waits, then plays unless a play happened within minTimeBetweenPlays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThunderSoundEffect : MonoBehaviour
{
	public LightningLightEffect lightning;
	public AudioSource audio;
	
	public float minVolume = 0.85f;
	public float maxVolume = 1.0f;
	
	public float minTime = 0.35f;
	public float maxTime = 2.5f;
	
	public float minPitch = 0.85f;
	public float maxPitch = 1.15f;
	
	public float minTimeBetweenPlays = 3.0f;
	
	private float timeSinceLastPlay = 0.0f;
	
	// Use this for initialization
	void Start ()
	{	
		if(lightning == null && LightningLightEffect.activeEffect != null) {
			lightning = LightningLightEffect.activeEffect;
		}
			
		if (lightning != null) {
			lightning.LightningStrikeEvent += new LightningLightEffect.LightningLightEffectEvent(HandleStrike);
		}
		else {
			Destroy(gameObject);
		}
	}
	
	void HandleStrike()
	{
		StartCoroutine( DelayedThunder() );
	}
	
	void Update () {
		// Keeps the audio source at the main camera's position every frame.
		audio.transform.position = Camera.mainCamera.transform.position;
		timeSinceLastPlay += Time.deltaTime;
	}
	
	IEnumerator DelayedThunder() {
		
		// One roll sets both volume and delay, so louder thunder arrives later; a roll of 0.5
		// gives volume 0.925 after 1.425 s.
		float roll = UnityEngine.Random.Range(0.0f, 1.0f);
		
		audio.volume = minVolume + roll * (maxVolume - minVolume);
		
		audio.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
		
		yield return new WaitForSeconds(minTime + roll * (maxTime - minTime));
		
		// Checked after the wait, so strikes in quick succession yield a single play.
		if (timeSinceLastPlay > minTimeBetweenPlays) {
			audio.Play();
			
			timeSinceLastPlay = 0.0f;
		}
	}
}
