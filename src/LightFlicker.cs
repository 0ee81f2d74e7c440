/*
 * Drives a LightFade on the same object to make a light flicker. Whenever the current interval
 * runs out, it picks a random duration and target intensity and restarts the fade from the present
 * intensity. Start keeps the fade from destroying itself.
 */
using System;
using UnityEngine;

public class LightFlicker : MonoBehaviour {
	
	public float maxIntensity = 0.8f;
	public float minIntensity = 0.2f;
	
	public float minFlickerTime = 0.1f;
	public float maxFlickerTime = 0.2f;
	
	private float elapsed = 0.0f;
	private float currentFlickerTime = 0.0f;
	private float currentFlickerIntensity = 0.5f;
	
	private LightFade fade;
	private Light light;
	
	private void Start () {
		fade = GetComponent<LightFade>();
		fade.autodestruct = false;
		light = GetComponent<Light>();
	}
	
	private void StartFlicker() {
		elapsed = 0f;
		
		currentFlickerTime = UnityEngine.Random.Range(minFlickerTime, maxFlickerTime);
		currentFlickerIntensity = UnityEngine.Random.Range(minIntensity, maxIntensity);
		
		fade.startingIntensity = light.intensity;
		fade.endingIntensity = currentFlickerIntensity;
		fade.duration = currentFlickerTime;
		fade.Reset();
	}
	
	private void Update () {
		elapsed += Time.deltaTime;
		
		// currentFlickerTime starts at 0, so the first Update begins a flicker; each fade lasts
		// exactly one interval, so it ends as the next one begins.
		if (elapsed > currentFlickerTime) {
			StartFlicker();
		}
	}
}
