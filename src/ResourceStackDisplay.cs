using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUIFixedLayoutList))]
public class ResourceStackDisplay : MonoBehaviour{
    public List<Resource> resourcesToDisplay;
    public Rect startingLayout;
    public float padding;
    public GUIStyle buttonStyle;
    public int maxToDisplay = 3;
    private Rect fullLayout = new Rect();

    public void Start() {
        //if you're starting this before the resources are setup, let's hope
        //they aren't enabled...  Otherwise this could be an issue resetting
        //the layout...
        GetComponent<GUIFixedLayoutList>().AddLayout(
            ()=> {
                return fullLayout;
            }
        );
    }

	public void OnGUI() {
        Rect layout = startingLayout;
        int numDisplayed = 0;
        for ( int i = 0 ; i < resourcesToDisplay.Count ; i++ ) {
            // Draws one icon for each whole unit, up to maxToDisplay across all resources. A
            // quantity of 2.5 still gives 3 loop passes; the third finds no third unit.
            for ( int j = 0 ; j < resourcesToDisplay[i].Quantity; j++) {
                if ( numDisplayed < maxToDisplay && resourcesToDisplay[i].Available(j + 1)) {
                    GUIContent content = new GUIContent();
                    if (  !resourcesToDisplay[i].selected ) {
                        if ( resourcesToDisplay[i].icon != null  ) {
                            content.image = resourcesToDisplay[i].icon;
                        }
                    } else {
                        if ( resourcesToDisplay[i].icon != null ) {
                            // The null check is done on icon, not on selectedIcon.
                            content.image = resourcesToDisplay[i].selectedIcon;
                        }
                    }

                    if ( GUI.Button( layout, content, buttonStyle ) ) {
                        if ( resourcesToDisplay[i].IconSelect != null ) {
                            resourcesToDisplay[i].IconSelect( resourcesToDisplay[i], null );
                        }
                    }

                    // The next button sits one width plus padding to the right, at the same size.
                    layout.x = layout.x + startingLayout.width + padding;
                    numDisplayed++;
                }
            }
        }
        // The area used, for the layout list: 3 icons 40 wide with a padding of 5 give a width of
        // 135.
        fullLayout = new Rect( startingLayout.xMin,
                               startingLayout.yMin,
                               numDisplayed*(startingLayout.width + padding),
                               startingLayout.height );
	}
}
