using UnityEngine;

//Must be on object that has a material applied to it
public class MaterialAnimatedAlpha : MonoBehaviour {
	
	public bool animateColor = true;
	
	public float alphaRate = 1.5f;
	public float maxAlpha = 0.5f;
	public float minAlpha = 0.0f;
	
	public bool useStatic = true;
	
	private bool isVisible = false;
	
	private float elapsed = 0f;
	
	void Update() {
		// Animates only while some camera sees the renderer.
		if (isVisible && renderer != null) {
			elapsed += Time.deltaTime;
			Color newColor = renderer.material.GetColor("_Color");
			// The sine term swings from 0 to 1, so alpha cycles between minAlpha and maxAlpha with
			// a period of 2π / alphaRate seconds, about 4.19 s at 1.5.
			newColor.a = minAlpha + (1 + (Mathf.Sin(elapsed * alphaRate)))*0.5f * (maxAlpha - minAlpha);
			
			if(animateColor) {
				renderer.material.SetColor("_Color", newColor);
			}
		}
	}
	
	void OnBecameVisible() {
		isVisible = true;
	}
	
	void OnBecameInvisible() {
		isVisible = false;
		// Each time it becomes visible again the cycle restarts from the midpoint.
		elapsed = 0f;
	}
}
