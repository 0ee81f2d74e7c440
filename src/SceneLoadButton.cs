/*
 * Draws one button with its skin each GUI pass and loads the named scene when it is clicked.
 */
using UnityEngine;

public class SceneLoadButton : MonoBehaviour
{
    public GUISkin skin;
    public Rect buttonLayout;
    public string sceneName = string.Empty;
    public string buttonLabel = string.Empty;

    void OnGUI()
    {
        GUI.skin = skin;
        if (GUI.Button(buttonLayout, buttonLabel))
        {
            Application.LoadLevel(sceneName);
        }
    }
}
