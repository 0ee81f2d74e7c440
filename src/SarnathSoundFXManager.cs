/*
 * Plays modeToggleSound on this object's required AudioSource whenever any TowerModeManager raises
 * the static ModeSwitch event. The subscription made in Start is removed in OnDisable.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class SarnathSoundFXManager : MonoBehaviour {
    public AudioClip modeToggleSound;

    private void Start() {
        TowerModeManager.ModeSwitch += new TowerModeManager.TowerModeManagerEvent(PlayModeSwitchSound);
    }

    private void OnDisable() {
        TowerModeManager.ModeSwitch -= new TowerModeManager.TowerModeManagerEvent(PlayModeSwitchSound);
    }

    private void PlayModeSwitchSound(TowerModeManager manager, System.EventArgs e) {
        if (modeToggleSound != null) {
            audio.clip = modeToggleSound;
            audio.Play();
        }
    }
}
