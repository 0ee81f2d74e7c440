/*
 * Triggers random lightning strikes. While no strike is in progress, each fixed step has odds of
 * percentChangeForLightningStrike to start one. A strike adds a short LightFade up to
 * lighteningIntensity, raises LightningStrikeEvent, and after strikeDuration has Update restore
 * the starting intensity. activeEffect lets components such as ThunderSoundEffect find the most
 * recently started instance.
 */
using System;
using UnityEngine;

public class LightningLightEffect : MonoBehaviour
{	
	public delegate void LightningLightEffectEvent();
	
	public event LightningLightEffectEvent LightningStrikeEvent;
	
	public static LightningLightEffect activeEffect;
	
	private Light light;
	
	public float percentChangeForLightningStrike = 0.01f;
	
	public float lighteningIntensity = 1.5f;
	public float minStrikeDuration = 0.25f;
	public float maxStrikeDuration = 0.75f;
	
	private bool strikeInProgress = false;
	
	private float defaultIntensity;
	private Color defaultFogColor;
	private float defaultFogDensity;
	
	private float strikeDuration;
	private float timeSinceStrike = 0.0f;
	
	void Start() {
		activeEffect = this;
		
		light = GetComponent<Light>();
		
		defaultIntensity = light.intensity;
		
		defaultFogColor = RenderSettings.fogColor;
		defaultFogDensity = RenderSettings.fogDensity;
	}
	
	void FixedUpdate() {
		if(!strikeInProgress) {
			// At 0.01 per step, a strike starts on average once every 100 fixed steps.
			if(UnityEngine.Random.Range(0.0f, 1.0f) < percentChangeForLightningStrike) {
				
				timeSinceStrike = 0.0f;
				strikeInProgress = true;
				
				strikeDuration = UnityEngine.Random.Range(minStrikeDuration, maxStrikeDuration);
				
				LightFade fade = this.gameObject.AddComponent<LightFade>();
				// The flash ramps up over 5% of the strike, for example 0.025 s of a 0.5 s strike,
				// after which the autodestructing fade removes itself.
				fade.duration = strikeDuration * 0.05f;
				fade.startingIntensity = light.intensity;
				fade.endingIntensity = lighteningIntensity;
				
				if(LightningStrikeEvent != null) {
					LightningStrikeEvent();
				}
			}
		}
	}
	
	void Update() {
		if (strikeInProgress) {
			timeSinceStrike += Time.deltaTime;
			
			if(timeSinceStrike > strikeDuration) {
				light.intensity = defaultIntensity;
		
				strikeInProgress = false;
			}
		}
	}
}
