using UnityEngine;

public class SphereInspectionItem : InspectionItem {

    // The sphere that has its color modified
    public GameObject thingToChangeColorOf;

	// Use this for initialization
	void Start () {

        // Create the actions
        actions = new System.Collections.Generic.List<ClickAction>();
        // Actions replace any list set in the inspector; their order matches the icon order.
        actions.Add(new ClickAction(ChangeColor));
        actions.Add(new ClickAction(ChangeColorToBlue));
    }

    void ChangeColor(InspectionItem sender, System.EventArgs e) {
        thingToChangeColorOf.renderer.material.color = Color.red;
    }

    void ChangeColorToBlue(InspectionItem sender, System.EventArgs e) {
        thingToChangeColorOf.renderer.material.color = Color.blue;
    }
}
