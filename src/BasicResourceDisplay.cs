/*
 * Draws each listed resource's icon in the rect at the same index, and registers every rect with
 * the GUIFixedLayoutList at Start.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUIFixedLayoutList))]
public class BasicResourceDisplay : MonoBehaviour{
    public List<Resource> resourcesToDisplay;
    public List<Rect> layouts;

    public void Start() {
        foreach ( Rect original in layouts) {
            // Copied into a local so each lambda captures its own rect.
            Rect layout = original;
            GetComponent<GUIFixedLayoutList>().AddLayout(
                ()=> {
                    return layout;
                }
            );
        }
    }

	public void OnGUI() {
        // Checked on every GUI pass; lists of unequal length throw instead of drawing a partial
        // set.
        if ( resourcesToDisplay.Count != layouts.Count ) {
            throw new System.Exception("Every resource needs a layout");
        }

        for ( int i = 0 ; i < resourcesToDisplay.Count ; i++ ) {
            GUIContent content = new GUIContent();
            if ( resourcesToDisplay[i].icon != null ) {
                content.image = resourcesToDisplay[i].icon;
            }
            GUI.Label( layouts[i] , content );
        }
	}
}
