using UnityEngine;

/// <summary>
/// A message shown through the active message manager once addMessage runs, and removed once
/// removeMessage runs; the player closing it runs removeMessage.
/// </summary>
public class ConditionalMessage : MonoBehaviour {

	public string head = string.Empty;
	public string body = string.Empty;

	public ConditionalAction addMessage = new ConditionalAction();
	public ConditionalAction removeMessage = new ConditionalAction();

	private UnobtrusiveMessageManager manager;
	private UnobtrusiveMessage message;

	void Awake () {
		addMessage.StatusChange += Show;
		removeMessage.StatusChange += Hide;
	}

	// Update is called once per frame
	void Update () {
		if(message != null) {
			removeMessage.Check();
		} else if(UnobtrusiveMessageManager.activeUnobtrusiveMessageManager != null) {
			addMessage.Check();
		}
	}

	private void Show(ConditionalAction action) {
		manager = UnobtrusiveMessageManager.activeUnobtrusiveMessageManager;
		message = manager.AddMessage(head, body, false);
		message.Closed += delegate(UnobtrusiveMessage closed) {
			removeMessage.Run();
		};
	}

	private void Hide(ConditionalAction action) {
		manager.RemoveMessage(message);
	}
}
