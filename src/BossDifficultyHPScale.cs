/*
 * On Start, sets the sibling Enemy's current and starting HP to the one of the four inspector
 * values that matches the global difficulty setting.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Enemy))]
public class BossDifficultyHPScale : MonoBehaviour {
	
	public float EasyBossHP, NormalBossHP, HardBossHP, ImpossibleBossHP;
	
	Enemy enemy;
	
	void Start() {
		enemy = GetComponent<Enemy>();
		// A difficulty value that matches none of these four cases leaves the Enemy's HP exactly
		// as it was.
		switch(TowerGameSettings.difficultSetting) {
			case TowerGameSettings.DifficultySettings.Easy :
				enemy.startingHP = enemy.HP =  EasyBossHP;
				break;
			case TowerGameSettings.DifficultySettings.Normal :
				enemy.startingHP = enemy.HP =  NormalBossHP;
				break;
			case TowerGameSettings.DifficultySettings.Hard :
				enemy.startingHP = enemy.HP =  HardBossHP;
				break;
			case TowerGameSettings.DifficultySettings.Impossible :
				enemy.startingHP = enemy.HP =  ImpossibleBossHP;
				break;
		}
	}
	
}
