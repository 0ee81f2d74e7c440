/*
 * Grid cell data: grid index, passability, an occupying tower and neighbor links.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexCell : MonoBehaviour {
	
	public Tower tower;
	public List<HexCell> neighbors = new List<HexCell>();
	public bool isPassable = true;
	public Vector2 index = new Vector2();

	// Use this for initialization
	void Start () {
	}
}
