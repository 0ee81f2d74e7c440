using UnityEngine;

/// <summary>
/// A leaf is a stem subtype; the empty Start hides any Start it would inherit.
/// </summary>
public class PLeaf : PStem {
	
	// Use this for initialization
	void Start() {
	}
}
