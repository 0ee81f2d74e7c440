/*
 * Applies the static skybox material, when one is set, to this Skybox on Start.
 */
using UnityEngine;

public class SarnathLevelSkybox : MonoBehaviour {
	
	public static Material levelSkyboxMaterial;
	
	void Start () {
		if(levelSkyboxMaterial != null)
			GetComponent<Skybox>().material = levelSkyboxMaterial;
	}
	
}
