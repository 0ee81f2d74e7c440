using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// An object that can be configured to detect when the user is interacting
/// with the GUI and when the users is interacting with game objects in a way
/// that will avoid undesireable cross validation between UI usage and game object
/// usage
/// </summary>
public class GameActionInhibitor : MonoBehaviour {

    /// <summary>
    /// Any condition returning true disables the controllers for this frame.
    /// </summary>
    public delegate bool Condition();

    public List<GameObject> controllers;

    public List<Condition> conditions = new List<Condition>();

    public List<GameObject> objectsWithTextures;

    public List<GUIFixedLayoutList> objectsWithLayouts = new List<GUIFixedLayoutList>();

    // Use this for initialization
    void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {

        bool inhibit = false;



        // Flips Y because Input uses a bottom-left origin while GUI rectangles use top-left.
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        // check the master layout
        if (!inhibit) {
            foreach (GUIFixedLayoutList layout in objectsWithLayouts) {
                foreach (Rect r in layout.Layouts) {
                    if (r.Contains(mousePosition)) {
                        // Rectangles from inactive objects are ignored even if the pointer is
                        // inside them.
                        if (layout.gameObject.active) {
                            inhibit = true;
                        }
                    }
                }
            }
        }


        // check the textures
        if (!inhibit) {
            for (int i = 0; i < objectsWithTextures.Count; i++) {
				if (
					objectsWithTextures[i].guiTexture != null && 
					objectsWithTextures[i].active && 
					objectsWithTextures[i].guiTexture.HitTest(Input.mousePosition)
				)
                {
                    inhibit = true;
                }
            }

        }
            


        if (!inhibit) {
            foreach (Condition c in conditions) {
                if (c()) {
                    inhibit = true;
                }
            }
        }


        // Controllers are re-enabled every frame the pointer is off the interface, so their active
        // state is owned by this component.
        for (int i = 0; i < controllers.Count; i++) {
            controllers[i].active = !inhibit;
        }
    }
}
