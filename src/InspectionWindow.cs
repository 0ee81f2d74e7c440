using UnityEngine;


/// <summary>
/// Inspection window.
/// 
/// This script is the "brains" of the right side information bar.
/// 
/// User methods are:
/// 
/// InspectionWindow.activeItem = component;  // The inspection window will be displayed
/// InspectionWindow.activeItem = null; // the inspection window will hide itself.
/// </summary>
public class InspectionWindow : MonoBehaviour {

    public Camera inspectionCamera;

    // The active item can be set by external callers
    // This window will decide when to show or hide itself.
    public InspectionItem activeItem;

    // The location of the action bar
    public Vector3 actionBarLocation;

    // The location of the labels
    public Vector2 labelLocation;

    // An expected active item
    private InspectionItem expectedActiveItem;

    // This is the game object in memory that is holding the action bar
    private GameObject actionBar;

    // The border of the inspection window
    public GameObject background;

    // Control hte margin for action bar buttons
    public float padding = 0.01f;

	// Use this for initialization
	void Start () {
        // Ensures a GUIText exists, since Update writes to it every frame.
        if (this.guiText == null) {
            gameObject.AddComponent<GUIText>();
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Text is rebuilt from scratch every frame so removed or changed values do not linger.
        guiText.text = string.Empty;

        if (activeItem != null) {

            background.active = true;

            // Turn on the camera
            inspectionCamera.gameObject.active = true;

            // Place the camera.
            inspectionCamera.transform.position = 
                activeItem.inspectionCameraPositionOffset + activeItem.target.transform.position;

            // Point the camera at the item using LookAt
            inspectionCamera.transform.LookAt(activeItem.target);
            

            for (int i = 0; i < activeItem.labels.Count; i++) {
                string label = activeItem.labels[i];
                // Throws when values is shorter than labels.
                string value = activeItem.values[i];

                guiText.text = guiText.text + label + ": ";
                guiText.text = guiText.text + value + "\n";
            }
            // build the HUD action bar

            Vector3 currLocation = actionBarLocation;

            // If the action bar exists, destroy it.
            if (actionBar != null) {
                // The action bar is destroyed and rebuilt every frame while an item is active.
                Destroy(actionBar.gameObject);
            }

            GameObject newActionBar = new GameObject("Action Bar");
            newActionBar.layer = gameObject.layer;
            newActionBar.transform.position = actionBarLocation;

            actionBar = newActionBar;
            currLocation.x += padding;
            for (int i = 0; i < activeItem.icons.Count; i++) {

                // Each button is a GameObject carrying a GUITexture of its icon, sized to the icon.
                GameObject button = new GameObject(activeItem.icons[i].name);
                button.AddComponent<GUITexture>().texture = activeItem.icons[i];
                button.transform.localScale = new Vector3((float)activeItem.icons[i].width / Screen.width, (float)activeItem.icons[i].height / Screen.height, 1);
                button.layer = newActionBar.layer;
                button.transform.parent = newActionBar.transform;
                button.transform.position = currLocation;

                // Buttons stack downward, each shifted by its height plus padding.
                currLocation.y -= button.transform.localScale.y + padding;

                // If the button is moused over...
                if (button.guiTexture.HitTest(Input.mousePosition) && Input.GetMouseButtonDown(0)) {

                    // Send an event...
                    if (activeItem.actions[i] != null) {
                        // Clicks are checked against freshly created buttons, so the action fires
                        // on the frame of mouse down.
                        activeItem.actions[i](activeItem,null);
                    }
                }
            }
        }

        else {
            // Shutoff the UI highlight
            background.active = false;

            // Turn off the camera
            inspectionCamera.gameObject.active = false;
            
            if (actionBar != null) {
                Destroy(actionBar.gameObject);
            }
        }
    }
}
