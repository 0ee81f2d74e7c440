using System.Collections.Generic;
using UnityEngine;

public class LightCheck : MonoBehaviour {
	
	private List<Light> sources;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Looks up PNode every frame but does nothing with it yet.
		if( gameObject.GetComponent<PNode>() != null ) {
		}
	}
}
