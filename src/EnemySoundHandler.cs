/*
 * Plays a spawn clip and a hit clip through the sibling AudioSource, unless sound is muted. Every
 * handler shares one static spawn timer, so that several enemies spawning close together do not
 * all play the spawn sound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Enemy))]
public class EnemySoundHandler : MonoBehaviour {
	
	public AudioClip onSpawn;
	
	public AudioClip onHit;
	
	public static float spawnSoundCooldown = 5f;
	static float elapsed = spawnSoundCooldown;
	
	Enemy enemy;
	
	float internalCount;
	float maxCount = 5f;
	
	public void Start() {
		enemy = GetComponent<Enemy>();
		
		// The timer is static, so whichever enemy starts first after the cooldown plays the sound
		// and resets the timer for all the others.
		if(elapsed > spawnSoundCooldown) {
			PlaySound(onSpawn);
			elapsed = 0f;
		}
		
		enemy.Damaged += delegate(Enemy anEnemy, System.EventArgs e) {
			PlaySound(onHit);
		};
	}
	
	void Update () {
		
		// Each handler adds its frame time to the shared timer only during its own first five
		// seconds. With two such handlers alive, the timer advances twice per frame.
		internalCount += Time.deltaTime;
		if(internalCount < maxCount) {
			elapsed += Time.deltaTime;
		}
	}
	
	void PlaySound(AudioClip clip) {
		if(!SoundController.isMuted && clip != null) {
			audio.clip = clip;
			audio.Play();
		}
	}
	
}
