/*
 * Adds Yes and No buttons over the countdown. Yes disables this component and raises ContinueUsed,
 * while No raises CountDownComplete immediately.
 */
using UnityEngine;

public class ContinueSequence : CountdownSequence {

	public CountdownSequenceEvent ContinueUsed;

	public Rect yesButtonLayout;

	public Rect noButtonLayout;

	public GUISkin buttonSkin;

	public void OnGUI() {
		base.OnGUI();

		GUI.skin= buttonSkin;

		if(GUI.Button(yesButtonLayout, "Yes")) {
			enabled= false;

			if(ContinueUsed != null) {
				ContinueUsed();
			}
		}
		if(GUI.Button(noButtonLayout, "No")) {
			if(CountDownComplete != null) {
				CountDownComplete();	
			}
		}
	}
}
