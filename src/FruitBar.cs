/*
 * Declares a private AddFruit method that takes a fruit type and has an empty body.
 */
using UnityEngine;

public class FruitBar : MonoBehaviour {
	private void AddFruit(FloatingFruit.FruitType fruitType)
	{
		
	}
	
}
