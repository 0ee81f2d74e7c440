/*
 * Holds a leaf mesh and per-axis minimum and maximum scales as Inspector settings.
 */
using UnityEngine;

public class PLeafOptions : MonoBehaviour {
	
	public Mesh leafMesh;
	public Vector3 minScale = new Vector3(0.001f, 0.001f, 0.001f);
	public Vector3 maxScale = new Vector3(0.025f, 0.025f, 0.025f);
	
	// Use this for initialization
	void Start () {
	}
}
