/*
 * Resource subtype whose Start only calls the base Start.
 */
using UnityEngine;

public class Seed : Resource {

	public void Start(){
		base.Start();
	}
}
