/*
 * Static IMGUI helpers sized by the shared TowerGUISkin.
 */
using UnityEngine;

public class TowerGUI {
    public static TowerGUISkin skin = TowerGUISkin.DefaultSkin;

    /// <summary>
    /// Draws a key label and a value label side by side at the cursor and leaves the cursor
    /// unchanged. At (10, 20) with 70-wide keys, the value starts at x 80.
    /// </summary>
    public static void KeyValueLabels(ref Vector2 cursor, string key, string value) {
        Rect keyRect = new Rect(cursor.x, cursor.y, skin.keyLabelWidth, skin.keyLabelHeight);
        cursor.x += skin.keyLabelWidth;
        Rect valueRect = new Rect(cursor.x, cursor.y, skin.valueLabelWidth, skin.valueLabelHeight);
        cursor.x -= skin.keyLabelWidth;
        GUI.Label(keyRect, key);
        GUI.Label(valueRect, value);
    }

    public static void Alert(string message, string[] buttonLabels, MenuAction[] buttonActions) {
    }

    public static void HoverText(string message, Vector2 location) {

    }
}
