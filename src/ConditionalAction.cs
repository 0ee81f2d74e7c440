/// <summary>
/// Handlers receive only the changed action, without EventArgs, and read its status themselves.
/// </summary>
public delegate void ActionStatusChange(ConditionalAction conditionalAction);

/// <summary>
/// Runs its actions once: when its owner checks it and all of its conditions hold, or when its
/// owner runs it directly. Without a condition it never runs by itself.
/// </summary>
public class ConditionalAction {

	public event Condition Condition;
	public event Action Action;
	/// <summary>
	/// Raised with this action once its actions have run.
	/// </summary>
	public event ActionStatusChange StatusChange;

	private bool complete = false;

	public bool IsComplete {
		get { return complete; }
	}

	/// <summary>
	/// Called by the owner each frame.
	/// </summary>
	public void Check() {
		if(complete || Condition == null) {
			return;
		}
		foreach(Condition condition in Condition.GetInvocationList()) {
			if(!condition()) {
				return;
			}
		}
		Run();
	}

	public void Run() {
		if(complete) {
			return;
		}
		complete = true;
		if(Action != null) {
			Action();
		}
		if(StatusChange != null) {
			StatusChange(this);
		}
	}
}
