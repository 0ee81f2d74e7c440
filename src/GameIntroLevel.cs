/*
 * Unity component whose Start method is empty, so it adds no behaviour.
 */
using UnityEngine;

public class GameIntroLevel : MonoBehaviour {
	
	void Start()
	{
		
	}
	
}
