/*
 * At start, adds a camera transition to the starting state's object that targets that same state.
 */
using UnityEngine;

public class StoneHengeLevelScript : MonoBehaviour {
    public MaxCameraState startingState;
    public MaxCamera camera;

    // Use this for initialization
    void Start() {
        MaxCameraTransition trans = startingState.gameObject.AddComponent<MaxCameraTransition>();
        trans.targetState = startingState;
    }
}
