/*
 * Cross-fades two particle emitters with a resource's fill level: emitterA keeps its starting
 * emission scaled by the fraction left, emitterB by the fraction used.
 */
using UnityEngine;

public class ResourceParticleTransition : MonoBehaviour {
	
	public ParticleEmitter emitterA;
	public ParticleEmitter emitterB;
	
	private float startQuantityMinA;
	private float startQuantityMaxA;
	
	private float startQuantityMinB;
	private float startQuantityMaxB;
	
	public Resource resource;

	// Use this for initialization
	void Start () {
		startQuantityMinA = emitterA.minEmission;
		startQuantityMaxA = emitterA.maxEmission;
		
		startQuantityMinB = emitterB.minEmission;
		startQuantityMaxB = emitterB.maxEmission;
	}
	
	// Update is called once per frame
	void Update () {
		// With 30 of 120 left, A emits at 25% of its starting rates and B at 75%; negative
		// fractions are clamped to 0.
		float percentLeft = Mathf.Max(0, resource.Quantity / resource.maxQuantity);
		float percentGone = Mathf.Max(0, 1 - percentLeft);
		
		emitterA.minEmission = startQuantityMinA * percentLeft;
		emitterA.maxEmission = startQuantityMaxA * percentLeft;
		
		emitterB.minEmission = startQuantityMinB * percentGone;
		emitterB.maxEmission = startQuantityMaxB * percentGone;
	}
}
