using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows messages as panels hanging from the top of the screen, each under the ones shown before
/// it. A removed message rolls out, and the ones below it move up.
/// </summary>
public class UnobtrusiveMessageManager : MonoBehaviour {

	public delegate void UnobtrusiveMessageManagerEvent(UnobtrusiveMessageManager manager, System.EventArgs e);

	/// <summary>
	/// Static so listeners can subscribe before any manager exists.
	/// </summary>
	public static event UnobtrusiveMessageManagerEvent UnobtrusiveMessageManagerReady;
	public static UnobtrusiveMessageManager activeUnobtrusiveMessageManager;

	public GUISkin skin;
	/// <summary>
	/// The gap above the first message and between two messages.
	/// </summary>
	public float spacing = 5f;

	// The messages shown, from the top down.
	private List<UnobtrusiveMessage> messages = new List<UnobtrusiveMessage>();
	// Removed messages still rolling out; destroyed once they are off the screen.
	private List<UnobtrusiveMessage> leaving = new List<UnobtrusiveMessage>();

	// Use this for initialization
	void Start () {
		activeUnobtrusiveMessageManager = this;
		if(UnobtrusiveMessageManagerReady != null) {
			UnobtrusiveMessageManagerReady(this, null);
		}
	}

	// Update is called once per frame
	void Update () {
		// Restacked every frame, so a body rolling out pushes the messages below it down and the
		// ones below a removed message move up (in the next frame, not under a click in this one).
		Stack();
		foreach(UnobtrusiveMessage message in leaving.ToArray()) {
			if(message.IsRolledOut) {
				leaving.Remove(message);
				Destroy(message.gameObject);
			}
		}
	}

	public UnobtrusiveMessage AddMessage(string head, string body, bool showBody) {
		GameObject messageObject = new GameObject("Message " + head);
		messageObject.transform.parent = transform;
		UnobtrusiveMessage message = messageObject.AddComponent<UnobtrusiveMessage>();
		message.skin = skin;
		message.headText = head;
		message.bodyText = body;
		// The player's close removes it like any other removal.
		message.Closed += RemoveMessage;
		messages.Add(message);
		Stack();
		message.RollIn();
		if(showBody) {
			message.ShowBody();
		}
		return message;
	}

	public void RemoveMessage(UnobtrusiveMessage message) {
		// A message removed already (closed by the player before its timer ran out) is left as it is.
		if(messages.Remove(message)) {
			message.RollOut();
			leaving.Add(message);
		}
	}

	/// <summary>
	/// Whether the mouse is over a shown message, so a click there is kept from the game board.
	/// </summary>
	public bool MouseIsOverMessage() {
		// GUI rectangles have their origin at the top left, the mouse at the bottom left.
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		foreach(UnobtrusiveMessage message in messages) {
			if(message.layout.Contains(mousePosition)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets each message's bottom edge under the one above it.
	/// </summary>
	private void Stack() {
		float bottom = 0f;
		foreach(UnobtrusiveMessage message in messages) {
			bottom += spacing + message.Height;
			message.y = bottom;
		}
	}
}
