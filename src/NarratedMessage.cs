using UnityEngine;

/// <summary>
/// A tutorial step's message: it is shown and removed as any ConditionalMessage.
/// </summary>
public class NarratedMessage : ConditionalMessage {
}
