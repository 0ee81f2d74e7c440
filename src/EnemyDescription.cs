/*
 * Holds an icon, a display name and a description text for an enemy type.
 */
using UnityEngine;

public class EnemyDescription : MonoBehaviour {

	public Texture2D icon;
	public string userFacingName = "Restless Spirit";
	public string description = "Fly through the air with the greatest of ease.";
}
