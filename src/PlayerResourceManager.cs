/*
 * Holds inspector references to the player's resources and health; Start does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerResourceManager : MonoBehaviour {
    public List<Resource> resources;
    public Resource health;

	// Use this for initialization
	void Start () {
	}
}
