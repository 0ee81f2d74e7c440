/*
 * Holds the global difficulty setting as static state, defaulting to Normal.
 */
using UnityEngine;

public class TowerGameSettings {

	public static DifficultySettings difficultSetting= DifficultySettings.Normal;
	
	public enum DifficultySettings {
		Easy,
		Normal,
		Hard,
		Impossible
	}
}
