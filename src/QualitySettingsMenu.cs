/*
 * Offers one button per built-in quality level; a click applies that level, updates the title and
 * deactivates the menu's game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualitySettingsMenu : BaseMenu
{
	// Use this for initialization
	void Start () {
	}
	
	protected override Dictionary<string, MenuAction> DefineMenu() {
		// Runs through Init, so the title shows the level that is current when the menu is first
		// set up.
		this.title = "Quality Settings: " + QualitySettings.currentLevel;
		Dictionary<string, MenuAction> myActions = new Dictionary<string, MenuAction>();
		
		myActions.Add("Fastest", delegate() {
			SetAndClose(QualityLevel.Fastest);
		} );
		
		myActions.Add("Fast", delegate() {
			// The assignment sets the level, and its value, the new level, is also what
			// SetAndClose receives.
			SetAndClose(QualitySettings.currentLevel = QualityLevel.Fast);
		} );
		
		myActions.Add("Simple", delegate() {
			SetAndClose(QualitySettings.currentLevel = QualityLevel.Simple);
		} );
		
		myActions.Add("Good", delegate() {
			SetAndClose(QualitySettings.currentLevel = QualityLevel.Good);
		} );
		
		myActions.Add("Beautiful", delegate() {
			SetAndClose(QualitySettings.currentLevel = QualityLevel.Beautiful);
		} );
		
		myActions.Add("Fantastic", delegate() {
			SetAndClose(QualitySettings.currentLevel = QualityLevel.Fantastic);
		} );
		
		return myActions;
	}
	
	protected virtual void SetAndClose(QualityLevel qualityLevel) {
		QualitySettings.currentLevel = qualityLevel;
		this.title = "Quality Settings: " + qualityLevel;
		// Deactivating the whole object hides the menu; the title already holds the chosen level
		// if it is shown again.
		gameObject.active = false;
	}
}
