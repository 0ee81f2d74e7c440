/// <summary>
/// Handlers receive only the changed action, without EventArgs, and read its status themselves.
/// </summary>
public delegate void ActionStatusChange(ConditionalAction conditionalAction);
