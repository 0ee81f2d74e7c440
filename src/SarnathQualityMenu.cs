/*
 * After the base applies a quality level, shows the calling menu again and saves the level under
 * "Quality" for the main menu to restore.
 */
using UnityEngine;

public class SarnathQualityMenu : QualitySettingsMenu {

	public BaseMenu menuToReturnTo;
    
	protected override void SetAndClose(QualityLevel qualityLevel)
	{
		base.SetAndClose(qualityLevel);
		menuToReturnTo.Show();
		PlayerPrefs.SetInt("Quality",(int)QualitySettings.currentLevel);
	}
}
