/*
 * A placed tower that keeps a list of enemies in range, picks one each physics step and fires on a
 * cooldown. Track and StopTracking keep the list and the enemies' Died and Destroyed subscriptions
 * in step, so a dead or removed enemy leaves the list by itself. FixedUpdate selects a target
 * before checking whether to fire. Firing spawns a tracking projectile at the target or an area
 * projectile sized from the range sphere, and it pulses the optional cone either way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tower : MonoBehaviour
{	
	public TowerEvent DamageDelt;
	
	public TowerCost towerCost;
	public string towerType = "towerType";
	
	public ConeOfEffect coneOfEffectPrefab;
	
	public TrackingProjectile projectile;
	public ExpandingSphereProjectile aoeProjectile;
	public Transform projectileSpawnPoint;
	
	public Walls	walls;
	public ShapeTier towerView;
	public RangeSphere rangeSphere;
	
	public PriorityType priorityType;
	public float initialHP = 10;
	public bool blocking = true;
	public bool isFacingRoad = true;
	public bool isAOE;
	public float coolDown = .25f;
	public bool canFire = true;
	public List<Enemy> trackedEnemies = new List<Enemy>(); 
	
	public bool isSalvageable = true;
	
	private float elapsedTime;
	
	public Enemy currentTarget;
	
	public HexCell cell;
	
	private ConeOfEffect coneOfEffect;
	
	public float currentHP;

	// Use this for initialization
	void Start () 
	{
		currentHP = initialHP;
		SetupPersistantProjectiles();
	}	
	
	public void SetupPersistantProjectiles()
	{
		// The coneOfEffect null check stops repeated calls from making a second cone;
		// RemovePersistantProjectiles clears it so this can build one again.
		if(canFire && coneOfEffectPrefab != null && coneOfEffect == null)
		{
			GameObject coneClone = (GameObject)GameObject.Instantiate(coneOfEffectPrefab.gameObject);
			coneClone.transform.parent = transform;			
			coneOfEffect = coneClone.GetComponent<ConeOfEffect>();
			coneOfEffect.tower = this;
			if(projectileSpawnPoint != null)
			{
				coneClone.transform.position = projectileSpawnPoint.transform.position;
			}
			else
			{
				coneClone.transform.position = rangeSphere.transform.position;
			}
		}
	}
	
	public void RemovePersistantProjectiles()
	{
		if(coneOfEffect != null)
		{
			GameObject.Destroy(coneOfEffect.gameObject);
			coneOfEffect = null;
		}
	}

	void FixedUpdate()
	{		
		SelectTarget();		
		CheckFiringConditions();
	}
	
	void SelectTarget()
	{
		if(trackedEnemies.Count > 0)
		{
			// A target that left the list is swapped for the first entry, so the comparisons below
			// start from a tracked enemy.
			if(currentTarget == null || !trackedEnemies.Contains(currentTarget))
			{
				currentTarget = trackedEnemies[0];	
			}
			switch(priorityType)
			{
				case PriorityType.First:
					// First keeps the lowest estimatedTimeToTarget and Last the highest; ties keep
					// the current target, and any other priority leaves it unchanged.
					foreach(Enemy enemy in trackedEnemies)
					{
						if(enemy.estimatedTimeToTarget < currentTarget.estimatedTimeToTarget)
						{
							currentTarget = enemy;
						}
					}
				break;
				case PriorityType.Last:
					foreach(Enemy enemy in trackedEnemies)
					{
						if(enemy.estimatedTimeToTarget > currentTarget.estimatedTimeToTarget)
						{
							currentTarget = enemy;
						}
					}
				break;
			}
		}
		else
		{
			currentTarget = null;	
		}
	}
	
	void CheckFiringConditions()
	{
		// Time keeps adding up while no enemy is tracked, so a tower idle longer than coolDown
		// fires on the first step an enemy arrives. With coolDown 0.25 and a 0.02 step, shots come
		// every 13 steps, since the test is strictly greater.
		elapsedTime += Time.fixedDeltaTime;
		if(canFire && trackedEnemies.Count > 0 && elapsedTime > coolDown)
		{
			elapsedTime = 0;
			if(isAOE)
			{
				Fire();
			}
			else
			{
				Fire(currentTarget);
			}
		}
	}
	
	public void Track(Enemy enemy)
	{
		if(!trackedEnemies.Contains(enemy) && !enemy.isDead)
		{
			trackedEnemies.Add(enemy);
			enemy.Died += TrackedEnemyDied;
			enemy.Destroyed += TrackedEnemyDied;
		}
	}
	
	void OnDestroy()
	{
		// Tracked enemies outlive a deleted or sold tower, so their handlers are taken off with it.
		foreach(Enemy enemy in trackedEnemies.ToArray())
		{
			// Looping over a copy lets StopTracking remove entries without breaking the loop.
			StopTracking(enemy);
		}
	}
	
	public void TrackedEnemyDied(Enemy enemy, EventArgs e)
	{
		StopTracking(enemy);
	}
	
	public void StopTracking(Enemy enemy)
	{
		if(trackedEnemies.Contains(enemy))
		{
			enemy.Died -= TrackedEnemyDied;
			enemy.Destroyed -= TrackedEnemyDied;
			trackedEnemies.Remove(enemy);
		}
	}
	
	public void Fire(Enemy target)
	{	
		if(projectile != null)
		{
			GameObject projectileClone = (GameObject)GameObject.Instantiate(projectile.gameObject);

			TrackingProjectile projectileLogic = projectileClone.GetComponent<TrackingProjectile>();
						
			// projectileSpawnPoint must be set whenever a tracking projectile is.
			projectileClone.transform.position = projectileSpawnPoint.position;
			projectileLogic.target = target;
		}
		if(coneOfEffect != null)
		{
			coneOfEffect.Pulse();
		}
	}
	
	public void Fire()
	{
		if(aoeProjectile != null)
		{
			GameObject projectileClone = (GameObject)GameObject.Instantiate(aoeProjectile.gameObject);		
			ExpandingSphereProjectile projectileLogic = projectileClone.GetComponent<ExpandingSphereProjectile>();
						
			projectileClone.transform.position = rangeSphere.transform.position;
			projectileLogic.maxRadiusX = rangeSphere.transform.localScale.x;
			projectileLogic.maxRadiusY = rangeSphere.transform.localScale.y;	
		}
		if(coneOfEffect != null)
		{
			coneOfEffect.Pulse();
		}
	}
	
	public void Delete()
	{
		// The cell's reference is cleared first so it stops pointing at a tower that is being
		// destroyed.
		this.cell.tower = null;
		GameObject.Destroy(gameObject);			
	}
	
	public void DealDamage(float amount)
	{
		// HP is not clamped and nothing here removes the tower at zero; DamageDelt listeners
		// receive the amount.
		currentHP -= amount;
		if(DamageDelt != null)
		{
			DamageDelt(this, new TowerDamageReport(this, amount));
		}
	}	
}
