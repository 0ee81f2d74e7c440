using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inspection item.
/// 
/// An inspection item is any object that needs to be looked at by a
/// InspectionWindow object
/// 
/// Labels and values are displayed in the information window of the 
/// InspectionWindow object.
/// 
/// Icons are placed along the left hand side of the InspectionWindow object
/// 
/// Actions are executed by comparing the mouse position with the corresponding
/// icon.
/// </summary>
public class InspectionItem : MonoBehaviour {

    /// <summary>
    /// Added to the target's position to place the inspection camera.
    /// </summary>
    public Vector3 inspectionCameraPositionOffset;

    public Transform target;

    /// <summary>
    /// Labels and values are read in pairs by index, so both lists must be the same length.
    /// </summary>
    public List<string> labels;

    public List<string> values;

    public List<Texture2D> icons;

    /// <summary>
    /// Actions match icons by index; an icon without a matching action causes an index error when
    /// clicked.
    /// </summary>
    public List<ClickAction> actions;

    // Use this for initialization
    void Start () {
    
    }
}
