/*
 * Label sizes for TowerGUI, with one shared default instance.
 */
using UnityEngine;

public class TowerGUISkin {
    public float keyLabelWidth = 70f;
    public float keyLabelHeight = 25f;
    public float valueLabelWidth = 70f;
    public float valueLabelHeight = 25f;

    public static TowerGUISkin DefaultSkin = new TowerGUISkin();
}
