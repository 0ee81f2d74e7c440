/*
 * Holds an enemy's hit points and drives its death. Damage can kill it; a dead enemy falls under
 * gravity and blows up after a delay or when it hits terrain. An enemy that reaches its path
 * destination damages that cell's tower and blows up at once. The Damaged, Died and Destroyed
 * events are raised along the way, and the destroyed flag keeps the explosion and the Destroyed
 * event to a single time.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
	
	public event EnemyEvent Damaged;
	public event EnemyEvent Destroyed;
	public event EnemyEvent Died;
	public bool isDead = false;
	public GameObject explosion;
	
	public string userFacingName = "Unnamed Enemy";
	
	public float startingHP = 25;
	public float HP = 25;
	public float baseDamage = 1;
	public float explosionTimeAfterDeath = 2.5f;
	/// <summary>
	/// Example: 25 HP taking 80 damage ends at -55, which is at or below -55, so a single
	/// DealDamage call runs Die and then BlowUp.
	/// </summary>
	public static float HP_BELOW_ZERO_FOR_IMMEDIATE_DESTRUCTION = 55;
	
	//The time it'll take for the enemy to reach its goal
	public float estimatedTimeToTarget = 0;
	public bool hasDamagedBase = false;
	
	//The tower the enemy is currently locked onto
	private Tower target = null;
	private float timeSinceDeath = 0;
	private bool destroyed = false;
	
	// Use this for initialization
	void Start () {
		// HP is reset to startingHP here, which is why EnemySpawn sets both fields before Start
		// runs.
		HP = startingHP;
		if (gameObject.GetComponent<PathFollower>() != null) {
			PathFollower mover = gameObject.GetComponent<PathFollower>();
			mover.ArriveAtDestination += AttackBase;
		}
	}
	
	public void DealDamage (float amount) {
		HP -= amount;
		if (Damaged != null) {
			Damaged(this, null);
		}
		// The isDead check keeps Die from running a second time on later hits.
		if (HP <= 0 && !isDead) {
			Die();
		}
		if (HP <= -HP_BELOW_ZERO_FOR_IMMEDIATE_DESTRUCTION) {
			this.BlowUp();
		}
	}
	
	private void Die () {
		isDead = true;
		if (Died != null) {
			Died(this, null);
		}
		// Die needs a Rigidbody and a PathFollower on the same object. Drag is halved so the
		// falling body slows less.
		this.rigidbody.useGravity = true;
		this.rigidbody.drag = this.rigidbody.drag * .5f;
		gameObject.GetComponent<PathFollower>().thrust = 0;
		timeSinceDeath = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (isDead) {
			timeSinceDeath += Time.deltaTime;
		}
		// timeSinceDeath grows only while the enemy is dead, so this fires explosionTimeAfterDeath
		// seconds after Die.
		if (timeSinceDeath > explosionTimeAfterDeath) {
			BlowUp();
		}
	}
	
	private void OnCollisionEnter (Collision collision) {
		if (isDead && collision.gameObject != null && collision.gameObject.GetComponent<Terrain>() != null) {
				this.BlowUp();
		}
	}
	
	private void BlowUp () {
		if (!destroyed && this.gameObject != null && explosion != null) {
			GameObject particle = (GameObject)GameObject.Instantiate(explosion.gameObject);
			particle.transform.position = this.transform.position;
			particle.transform.rotation = this.transform.rotation;
		}
		Destroy();
	}
	
	private void Destroy () {
		if (!destroyed) {
			destroyed = true;
			if (gameObject != null) {
				// This calls Unity's Object.Destroy overload, not this private method.
				Destroy(gameObject);
			}
			if (Destroyed != null) {
				Destroyed(this, null);
			}
		}
	}
	
	public void AttackBase (GameObject sender, System.EventArgs args) {
		PathFollower mover = gameObject.GetComponent<PathFollower>();
		// Set before Die, so Died handlers such as EnemyResourceContents see it and grant no
		// resource.
		hasDamagedBase = true;

		Tower tower = mover.destination.tower;
		tower.DealDamage(baseDamage);
		Die();
		BlowUp();
	}
}
