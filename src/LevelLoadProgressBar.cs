using UnityEngine;

/// <summary>
/// Shows a loading bar for a streamed level and starts loading it once it is available.
/// </summary>
public class LevelLoadProgressBar : MonoBehaviour {
	
	public string levelName;
	
	public GUISkin skin;
	
	public bool isCentered;
	
	public Vector2 offset;
	
	public float barHeight = 25;
	public float barWidth = 150;
	
	private bool loadStarted;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void OnGUI() {
		GUI.skin = skin;
		if (isCentered) {
			
			offset = new Vector2(Screen.width*0.5f, Screen.height*0.5f);
			
		}
		Rect loadingLayout = new Rect(offset.x, offset.y, barWidth, barHeight);
		
		GUI.Box(loadingLayout, "Loading");
		
		GUI.enabled = false;
		if (isCentered) {
			
			offset = new Vector2(Screen.width*0.5f, Screen.height*0.5f);
			
		}
		// Width scales with stream progress from 0 to 1.
		Rect loadingBarLayout = new Rect(offset.x, offset.y, barWidth * Application.GetStreamProgressForLevel(levelName), barHeight);
		
		GUI.Button(loadingBarLayout, string.Empty);
		
		GUI.enabled = true;
		
		// The load starts once, as soon as the level can be loaded; later GUI events only draw.
		if (!loadStarted && Application.CanStreamedLevelBeLoaded(levelName)) {
			loadStarted = true;
			Application.LoadLevelAsync(levelName);
		}
	}
}
