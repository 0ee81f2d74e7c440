/*
 * Tints the sky, fog, ambient light and main light toward a color for a short time and then back.
 * Start records the scene's current values as defaults and publishes the instance as
 * activeAmbianceManager. FlashDamage or SetTemporaryAmbiance arms a transition, and Update blends
 * in over the first defaultTransitionTime seconds, blends out over the last, and restores the
 * defaults when the duration ends. OnDisable puts back the skybox tint.
 */
using UnityEngine;

public class AmbianceManager : MonoBehaviour {
	
	public static AmbianceManager activeAmbianceManager;
	public Light mainLight;
	public float defaultTransitionTime = 0.5f;
	private Color defaultLightColor;
	private Color defaultSkyColor = Color.gray;
	private Color defaultFogColor;
	private float defaultFogDensity;
	
	private float elapsed;
	
	private bool tempTransitionInProgress;
	private float tempTransitionDuration;
	private Color tempTargetColor;
	public Color damageColor;
	public float fogWeight = 0.35f;
	public float skyWeight = 1f;
	private Color defaultAmbientColor;
	
	private Material skyMaterial;
	
	void Start () {
		if(mainLight == null) {
			mainLight = Level.lightSource.GetComponent<Light>();
		}
		
		// Requires the main camera to carry a Skybox; SkyColor reads and writes this material's
		// tint.
		skyMaterial = Camera.main.GetComponent<Skybox>().material;
		defaultSkyColor = SkyColor;
		defaultFogDensity = RenderSettings.fogDensity;
		defaultFogColor = RenderSettings.fogColor;
		defaultLightColor = mainLight.color;
		defaultAmbientColor = RenderSettings.ambientLight;
		activeAmbianceManager = this;
	}
	
	public void FlashDamage () {
		if(!tempTransitionInProgress) {
			// Uses the shortest duration SetTemporaryAmbiance accepts. With the default 0.5 that
			// is a 1 second flash: it fades in for 0.5 s and straight out for 0.5 s, with no hold.
			SetTemporaryAmbiance(damageColor, defaultTransitionTime*2);
		}
	}
	
	public void SetTemporaryAmbiance (Color targetColor, float duration) {
		// Durations shorter than two transition times are ignored, so the fade-in and fade-out
		// windows never overlap.
		if(duration >= defaultTransitionTime*2) {
			tempTargetColor = targetColor;
			tempTransitionDuration = duration;
			tempTransitionInProgress = true;
			elapsed = 0;
		}
	}
	
	void OnDisable () {
		SkyColor = defaultSkyColor;
	}
	
	private Color SkyColor {
		get {
			return skyMaterial.GetColor("_Tint");
		}
		set {
			skyMaterial.SetColor("_Tint", value);
		}
	}
	
	void Update () {
	
		if(tempTransitionInProgress) {
			elapsed += Time.deltaTime;
		
			//Sky
			if(elapsed < defaultTransitionTime) {
				SkyColor = Color.Lerp(defaultSkyColor, skyWeight * tempTargetColor, elapsed/defaultTransitionTime);
				RenderSettings.fogColor = Color.Lerp(defaultFogColor, fogWeight * tempTargetColor, elapsed/defaultTransitionTime);
				RenderSettings.ambientLight = Color.Lerp(defaultAmbientColor, tempTargetColor, elapsed/defaultTransitionTime);
				mainLight.color = 	Color.Lerp(defaultLightColor, tempTargetColor, elapsed/defaultTransitionTime);
			}
			// In the fade-out window with duration 2 and transition 0.5, at elapsed 1.75 the
			// ambient and light weight is (2-1.75)/0.5 = 0.5, and the sky and fog weight is 1-0.5.
			if(elapsed > tempTransitionDuration - defaultTransitionTime) {
				SkyColor = Color.Lerp(skyWeight * tempTargetColor, defaultSkyColor, 1-(tempTransitionDuration - elapsed)/defaultTransitionTime);
				RenderSettings.fogColor = Color.Lerp(fogWeight * tempTargetColor, defaultFogColor, 1-(tempTransitionDuration - elapsed)/defaultTransitionTime);
				RenderSettings.ambientLight = Color.Lerp(defaultAmbientColor, tempTargetColor, (tempTransitionDuration - elapsed)/defaultTransitionTime);
				mainLight.color = 	Color.Lerp(defaultLightColor, tempTargetColor, (tempTransitionDuration - elapsed)/defaultTransitionTime);
			}
			
			if(elapsed >= tempTransitionDuration) {
				SkyColor = defaultSkyColor;
				RenderSettings.fogColor = defaultFogColor;
				RenderSettings.ambientLight = defaultAmbientColor;
				mainLight.color = defaultLightColor;
				tempTransitionInProgress = false;
			}
		}
	}
}
