using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This component should be attached to GameObjects that want to declare GUI space
/// Objects that need to know where GUI layout space exists in the game should use the
/// GUIMaster.problemLayouts list.
/// 
/// An example is the inhibitor, which attempts to prevent the player from interacting
/// with game objects (towers, creeps, etc.) when the player is trying to interact with 
/// the user interface.
/// </summary>
public class GUIFixedLayoutList : MonoBehaviour {
    /// <summary>
    /// Returns a screen rectangle in GUI coordinates, origin top left.
    /// </summary>
    public delegate Rect LayoutAccessor();

    /// <summary>
    /// Accessors are called each time Layouts is read, so registered rectangles may change from
    /// frame to frame.
    /// </summary>
    List<LayoutAccessor> layoutAccessors = new List<LayoutAccessor>();

    /// <summary>
    /// A header for adding layout accessors
    /// </summary>
    /// <param name="accessor">an anonymous delegate or actual function reference </param>
    public void AddLayout(LayoutAccessor accessor)
    {
        layoutAccessors.Add(accessor);
    }

    /// <summary>
    /// Removes the layout.
    /// </summary>
    /// <param name='accessor'>
    /// Accessor.
    /// </param>
    public void RemoveLayout(LayoutAccessor accessor) {
        // Removal only matches the same delegate instance that was added, so callers must keep the
        // reference they registered.
        layoutAccessors.Remove(accessor);
    }


    /// <summary>
    /// A list of Rect objects that correspond to areas of the game screen used by the UI
    /// 
    /// objects that retain reference to this one can poll this field and compare layout
    /// values to the GUI mouse click position to determine if the UI is span the click location
    /// </summary>
    public List<Rect> Layouts {
        // Builds a fresh list on every read; null accessors are skipped, so an empty or all-null
        // list gives an empty result.
        get {
            List<Rect> result = new List<Rect>();
            foreach (LayoutAccessor la in layoutAccessors) {
                if (la != null) {
                    result.Add(la());
                }
            }
            return result;
        } 
    }
}
