using UnityEngine;

/// <summary>
/// Base class that defines hormone in procedural plants
/// </summary>
public class PHormone : MonoBehaviour {
	
	protected string hormoneName;
	
	public string HormoneName {
		get {
			return hormoneName;
		}
	}
	
	protected float minValue;
	
	public float MinValue {
		get {
			return minValue;
		}
	}
	
	protected float maxValue;
	
	public float MaxValue {
		get {
			return maxValue;
		}
	}
	
	/// <summary>
	/// Public so it is serialized; writing here directly bypasses the clamp.
	/// </summary>
	public float _currentValue;
	
	public float currentValue {
		get {
			return _currentValue;
		}
		set {
			// Clamps to the range set by the subclass Start; before that both bounds are 0, so any
			// value set earlier becomes 0.
			_currentValue = Mathf.Clamp(value, minValue, maxValue);
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
