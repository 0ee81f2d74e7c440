/*
 * Registers itself as activeSoundHandler and controls audio. StopMusic mutes and stops the music
 * source. ToggleGlobalMute flips the static isMuted flag, mutes or resumes MusicQue, and sets the
 * global AudioListener volume to 0 or 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController : MonoBehaviour {

	public static bool isMuted;
	public static SoundController activeSoundHandler = null;
	
	public AudioSource music;
	public List<AudioSource> soundEffects;
	public AudioListener listener;
	
	public void Start() {
		activeSoundHandler = this;
	}
	
	public void StopMusic() {
		music.mute = true;
		if(music.isPlaying) {
			music.Stop();
		}
	}
	
	public void ToggleGlobalMute() {
		if(!isMuted) {
			isMuted = true;
			MusicQue.mute = true;
			AudioListener.volume = 0;
		} else {
			isMuted = false;
			MusicQue.mute = false;
			MusicQue.StartPlaying();
			AudioListener.volume = 1;
		}
	}
}
