/*
 * Ties a tower's health to a shared resource. At Start it can add the tower's initialHP to the
 * resource, and it can subtract each reported hit, with a damage sound and flash.
 */
using UnityEngine;
using System;

public class TowerHealthResourceLink : MonoBehaviour 
{	
	
	public Resource resource;
	public AudioClip damageTakenSound;
	
	private Tower tower;
	
	public bool isIncrementedAtStart = true;
	public bool isDecrementedOnHit = true;
	
	void Start()
	{
		tower = gameObject.GetComponent<Tower>();
		
		if(isIncrementedAtStart)
		{
			resource.Quantity += tower.initialHP;
		}
		
		if(isDecrementedOnHit)
		{
			tower.DamageDelt += TowerDamageHandler;
		}
	}
	
	void TowerDamageHandler(Tower tower, EventArgs e)
	{
		if(e != null && e is TowerDamageReport)
		{
			// The clip is only swapped when the sound controller is silent, so rapid hits do not
			// cut each other off.
			if(damageTakenSound != null && SoundController.activeSoundHandler != null && !SoundController.activeSoundHandler.audio.isPlaying)
			{
				SoundController.activeSoundHandler.audio.clip = damageTakenSound;
				SoundController.activeSoundHandler.audio.Play();
			}
			if(AmbianceManager.activeAmbianceManager != null)
			{
				AmbianceManager.activeAmbianceManager.FlashDamage();
			}
			
			resource.Quantity -= ((TowerDamageReport)e).amount;
		}
	}
}
