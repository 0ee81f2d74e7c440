/*
 * While its renderer is visible, scrolls the main and normal-map texture offsets over time,
 * optionally passing them through Perlin noise for a wandering motion.
 */
using UnityEngine;

//Must be on object that has a material applied to it
public class MaterialAnimatedOffset : MonoBehaviour {
	
	public bool animateMain = true;
	public bool animateNormals = true;
	
	public float rotateSpeedX = 0.05f;
	public float rotateSpeedY = 0.05f;
	
	
	public bool usePerlin = true;
	
	private bool isVisible = false;
	
	void Update() {
		if (isVisible && renderer != null) {
			// At 10 s with the default speeds, both offsets are 0.5; with Perlin on, offsetY is
			// sampled using the already-updated offsetX.
			float offsetX = Time.time * rotateSpeedX;
			float offsetY = Time.time * rotateSpeedY;
			
			if(usePerlin) {
				offsetX = Mathf.PerlinNoise(offsetX, offsetY);
				offsetY = Mathf.PerlinNoise(offsetY, offsetX);
			}
			if (animateMain) {
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));
			}
			if(animateNormals) {
			renderer.material.SetTextureOffset("_BumpMap", new Vector2(offsetX, offsetY));
			}
		}
	}
	
	void OnBecameVisible() {
		isVisible = true;
	}
	
	void OnBecameInvisible() {
		isVisible = false;
	}
}
