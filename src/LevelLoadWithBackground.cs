/*
 * Adds a full-screen background texture behind the inherited progress-bar loader while the target
 * level is still streaming.
 */
using UnityEngine;

public class LevelLoadWithBackground : LevelLoadProgressBar {
	
	public Texture2D background;
	
	public bool fullscreen = true;
	
	
	void Start(){
		if(fullscreen && Application.GetStreamProgressForLevel(levelName) < 1.0f && background != null){
			GameObject back = new GameObject();
			GUITexture backTexture = back.AddComponent<GUITexture>();
			backTexture.transform.localScale = new Vector3(1f,1f,1f);
			// Position (0.5, 0.5) centres it in viewport space, and scale 1 stretches it over the
			// whole screen.
			backTexture.transform.position = new Vector3(0.5f, 0.5f,0.5f);
			backTexture.texture = background;
		}
	}
	
	
	void OnGUI () {
		base.OnGUI();
	}
}
