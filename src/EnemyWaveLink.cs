using UnityEngine;

// This class allows flexibility in the enemy prototype used in units through the use of polymorphism
public abstract class EnemyWaveLink : MonoBehaviour {

	/// <summary>
	/// Subclasses supply the enemy that a Wave uses when it has no prototype assigned.
	/// </summary>
	public abstract Enemy EnemyPrototype();

	// Use this for initialization
	public void Start () {

	}

}
