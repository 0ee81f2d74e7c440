using UnityEngine;

/// <summary>
/// A message panel that hangs from the top of the screen: a head line, and a body that rolls out
/// under it when the head is clicked. The panel's bottom edge sits at y once it has rolled in.
/// </summary>
public class UnobtrusiveMessage : MonoBehaviour {

	public Rect layout;
	public GUISkin skin;
	public string headText = string.Empty;
	public string bodyText = string.Empty;
	/// <summary>
	/// The head's height.
	/// </summary>
	public float baseHeight = 25f;
	/// <summary>
	/// The body's full height.
	/// </summary>
	public float bodyHeight = 50f;
	public float y;
	/// <summary>
	/// Raised when the player closes the panel; only a panel someone listens on offers the close box.
	/// </summary>
	public event UnobtrusiveMessageEvent Closed;

	private float left = 10f;
	private float width = 250f;
	private float rollTime = 0.5f;

	// Rolling runs on real time, so messages still move while the game is paused.
	private float panelFrom, panelTo, panelStartTime;
	private float bodyFrom, bodyTo, bodyStartTime;

	public void Awake() {
		panelFrom = panelTo = 0f;
		bodyFrom = bodyTo = 0f;
	}

	// Use this for initialization
	public void Start() {
		layout = new Rect(left, -baseHeight, width, baseHeight);
	}

	public void RollIn() {
		panelFrom = PanelShown;
		panelTo = 1f;
		panelStartTime = Time.realtimeSinceStartup;
	}

	public void RollOut() {
		panelFrom = PanelShown;
		panelTo = 0f;
		panelStartTime = Time.realtimeSinceStartup;
	}

	public void ShowBody() {
		bodyFrom = BodyShown;
		bodyTo = 1f;
		bodyStartTime = Time.realtimeSinceStartup;
	}

	public void HideBody() {
		bodyFrom = BodyShown;
		bodyTo = 0f;
		bodyStartTime = Time.realtimeSinceStartup;
	}

	public bool BodyFullyExpanded {
		get { return BodyShown >= 1f; }
	}

	public bool BodyIsHidden {
		get { return BodyShown <= 0f; }
	}

	public bool IsRolledOut {
		get { return PanelShown <= 0f; }
	}

	/// <summary>
	/// The head's height and as much of the body as is rolled out.
	/// </summary>
	public float Height {
		get { return baseHeight + bodyHeight * BodyShown; }
	}

	private float PanelShown {
		get { return Progress(panelFrom, panelTo, panelStartTime); }
	}

	private float BodyShown {
		get { return Progress(bodyFrom, bodyTo, bodyStartTime); }
	}

	private float Progress(float from, float to, float startTime) {
		if (rollTime <= 0f) {
			return to;
		}
		return Mathf.Lerp(from, to, (Time.realtimeSinceStartup - startTime) / rollTime);
	}

	public void OnGUI() {
		if (skin != null) {
			GUI.skin = skin;
		}
		float visibleBody = bodyHeight * BodyShown;
		float height = baseHeight + visibleBody;
		// Slides down from above the screen until its bottom edge reaches y.
		float bottom = y * PanelShown + height * (PanelShown - 1f);
		layout = new Rect(left, bottom - height, width, height);

		Rect head = new Rect(layout.x, layout.y, layout.width, baseHeight);
		GUI.Box(layout, string.Empty);
		GUI.Label(head, headText);
		if (visibleBody > 0f) {
			GUI.Label(new Rect(layout.x, layout.y + baseHeight, layout.width, visibleBody), bodyText);
		}
		// A click on the close box closes it; elsewhere on the head it rolls the body out, or back in.
		if (Closed != null && GUI.Button(new Rect(layout.xMax - baseHeight, layout.y, baseHeight, baseHeight), "x")) {
			Closed(this);
		} else if (GUI.Button(head, GUIContent.none, GUIStyle.none)) {
			if (bodyTo > 0f) {
				HideBody();
			} else {
				ShowBody();
			}
		}
	}
}
