using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the tutorial's pages one at a time while enabled. Closing it, or passing its last page,
/// stores HasSeenTutorial so the main menu does not start it again.
/// </summary>
public class TutorialSequence : MonoBehaviour {
	
	public static TutorialSequence activeSequence;
	
	public List<Texture2D> pageTextures;
	public List<string> pageTexts;
	
	public GUISkin skin;
	public Rect pageLayout = new Rect(212, 134, 600, 450);
	public Rect nextButtonLayout = new Rect(712, 594, 100, 30);
	public Rect closeButtonLayout = new Rect(212, 594, 100, 30);
	
	private int page;
	
	// Use this for initialization
	void Awake () {
		// Set even while disabled, so the in-game Quick Guide can enable it.
		activeSequence = this;
	}
	
	void OnEnable () {
		page = 0;
	}
	
	void OnGUI () {
		GUI.skin = skin;
		
		GUIContent pageContent = new GUIContent();
		if(pageTextures != null && page < pageTextures.Count){
			pageContent.image = pageTextures[page];
		}
		if(pageTexts != null && page < pageTexts.Count){
			pageContent.text = pageTexts[page];
		}
		GUI.Box(pageLayout, pageContent);
		
		if(GUI.Button(nextButtonLayout, "Next")){
			page++;
			if(page >= PageCount){
				Close();
			}
		}
		if(GUI.Button(closeButtonLayout, "Close")){
			Close();
		}
	}
	
	private int PageCount {
		get {
			return Mathf.Max(pageTextures != null ? pageTextures.Count : 0, pageTexts != null ? pageTexts.Count : 0);
		}
	}
	
	private void Close () {
		PlayerPrefs.SetInt("HasSeenTutorial", 1);
		enabled = false;
	}
}
