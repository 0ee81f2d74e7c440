/*
 * Draws a mute button whose icon follows the static mute flag, and sends each click to the
 * assigned sound controller.
 */
using UnityEngine;

public class MuteButton : MonoBehaviour {
	
	public Rect layout;
	
	public Texture2D muteOn, muteOff;
	
	public GUIStyle muteStyle;
	
	public SoundController soundController;
	
	void Start () {
	
		if(GetComponent<GUIFixedLayoutList>() != null){
			// The closure reads layout on each call, so later changes to it are seen.
			GetComponent<GUIFixedLayoutList>().AddLayout(()=> {return layout;});
		}
			
	
	}
	
	void OnGUI () {
		GUIContent content = new GUIContent();
		
		if(SoundController.isMuted){
			content.image = muteOn;
		}
		else{
			content.image = muteOff;
		}

		if(GUI.Button(layout,content,muteStyle)){
			soundController.ToggleGlobalMute();
		}
	}
}
