/*
 * When enabled, tints the ambiance red by default for 40 seconds and, 35 seconds later, loads the
 * first scene in the build.
 */
using UnityEngine;
using System.Collections;

public class SarnathDefeatMenu : DefeatMenu {
	public Color defeatAmbiantColor = Color.red;
	
	public void OnEnable(){
		AmbianceManager.activeAmbianceManager.SetTemporaryAmbiance(defeatAmbiantColor, 40f);
		StartCoroutine(ReturnToMainMenu());
	}
	
	private IEnumerator ReturnToMainMenu(){
		yield return new WaitForSeconds(35f);
		Application.LoadLevel(0);	
	}
}
