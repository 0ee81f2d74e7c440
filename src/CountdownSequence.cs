/*
 * Shows a countdown box with a title and the whole seconds left, counting down from startCount
 * since the component was last enabled, and raises CountDownComplete once it reaches zero.
 * _boxLayout mirrors boxLayout while enabled and is an empty rect while disabled, and that rect is
 * what an optional GUIFixedLayoutList is given.
 */
using UnityEngine;

public class CountdownSequence : MonoBehaviour {
    public int startCount = 10;
    public string title = "Continue?";
    public Rect titleLayout;
    public Rect boxLayout;
    private Rect _boxLayout;
    public Rect mainTextLayout;
    public bool autoDestruct = true;
    public GUISkin titleSkin;
    public GUISkin boxSkin;
    public GUISkin countdownSkin;
    public int titleFontSize = 35;
    public delegate void CountdownSequenceEvent();
    public CountdownSequenceEvent CountDownComplete;

    public bool useTimeSinceStartup;
    public float elapsed;
    /// <summary>
    /// Both set in OnEnable, one clock for each timing mode.
    /// </summary>
    private float scriptStartTime;
    private float scriptStartGameTime;

    private void Awake() {
        _boxLayout = boxLayout;
    }

    private void Start() {
        if (GetComponent<GUIFixedLayoutList>() != null) {
            GetComponent<GUIFixedLayoutList>().AddLayout(
                () => {
                    return _boxLayout;
                }
            );
        }
    }

    public void OnEnable() {
        _boxLayout = boxLayout;
       
        scriptStartTime = Time.realtimeSinceStartup;
        scriptStartGameTime = Time.time;
    }

    public void OnDisable() {
        _boxLayout = new Rect();
    }

	public void OnGUI () {
        // realtimeSinceStartup ignores Time.timeScale, so the count keeps going while the game is
        // paused; Time.time advances only while time runs. Both count from the last OnEnable.
        if ( useTimeSinceStartup ) {
            elapsed = Time.realtimeSinceStartup - scriptStartTime;
        } else {
            elapsed = Time.time - scriptStartGameTime;
        }

        //box
        GUI.skin = boxSkin;
        GUI.Box( boxLayout, string.Empty );

        //title
        GUI.skin = titleSkin;
        int defaultFontSize = GUI.skin.label.fontSize;
        GUI.skin.label.fontSize = titleFontSize;
        GUI.Label( titleLayout, title );
        // The skin's label size is put back so the larger title size does not carry over to other
        // labels drawn with this skin.
        GUI.skin.label.fontSize = defaultFontSize;

        //main text
        GUIContent countdownContent = new GUIContent();
        // Rounds the time left up and never shows below zero: startCount 10 with 2.3 seconds
        // elapsed leaves 7.7, shown as 8.
        countdownContent.text = Mathf.Max( Mathf.Ceil( startCount - elapsed ), 0 ).ToString();
        GUI.skin = countdownSkin;
        GUI.Label( mainTextLayout, countdownContent );

        // With autoDestruct off the component stays enabled, so the event is raised again on later
        // GUI passes.
        if ( startCount - elapsed <= 0.0f ) {
            if ( autoDestruct ) {
                // Disabling runs OnDisable, which empties _boxLayout.
                enabled = false;
            }

            if ( CountDownComplete != null ) {
                CountDownComplete();
            }
            return;
        }

    }
}
