/*
 * Holds a list of Animation components; the shown code only stores them.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyAnimation : MonoBehaviour {

	public List<Animation> animations;
	
}
