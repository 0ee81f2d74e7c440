// Stand-in for Detonator, the explosion effect of an asset package (not served by any registry):
// a plain MonoBehaviour that keeps its settings and shows nothing.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public bool explodeOnStart = true;

	public void Explode() { }
}
