/*
 * Draws the current GUI tooltip in a 160 by 35 box at the mouse unless it equals UNSET.
 */
using UnityEngine;

public class ToolTip  {

    public const string UNSET = "--";

    public void Show() {
        if (GUI.tooltip != UNSET) {
            // GUI y grows downward, so mouse y is flipped.
            Rect tipArea = new Rect(  Input.mousePosition.x,
                                      Screen.height - Input.mousePosition.y,
                                      160f, 35f);
            GUI.Label(tipArea, GUI.tooltip);
        }
    }
}
