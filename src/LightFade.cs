/*
 * Fades its object's Light from startingIntensity to endingIntensity over duration seconds, then
 * pins the end value and, if autodestruct is set, removes this component.
 */
using UnityEngine;

public class LightFade : MonoBehaviour {
	
	public float duration = 1.0f;
	public float startingIntensity = 1.5f;
	public float endingIntensity;
	public bool autodestruct = true;
	
	private float elapsed = 0.0f;
	
	private Light light;
	
	private void Start () {
		light = GetComponent<Light>();
		light.intensity = startingIntensity;
	}
	
	public void Reset() {
		elapsed = 0f;
	}
	
	private void Update () {
		// Mathf.Lerp clamps t; halfway through with the defaults, the intensity is 0.75. Reset
		// restarts the fade.
		light.intensity = Mathf.Lerp(startingIntensity, endingIntensity, elapsed/duration);
		
		
		if (elapsed > duration) {
			light.intensity = endingIntensity;
			
			if(autodestruct){
				Destroy(this);
			}
		}
		
		elapsed += Time.deltaTime;
	}
}
