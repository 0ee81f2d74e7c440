/*
 * Scrolls the camera while the mouse rests near a screen edge with neither main button held.
 */
using UnityEngine;

public class EdgeCameraMove : MonoBehaviour {
	
	public MaxCamera camera;
	
	public float topPercent = .15f;
	public float bottomPercent = .1f;
	public float rightPercent = .1f;
	public float leftPercent = .1f;
	
	void Start () {
	}
	
	void Update () {
		// Scrolling happens only while the mouse has no motion on either axis this frame.
		bool mouseStationary = Mathf.Abs(Input.GetAxis("Mouse X")) <= 0 &&
							   Mathf.Abs(Input.GetAxis("Mouse Y")) <= 0;
		if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && mouseStationary) {
			float percentX = Input.mousePosition.x / Screen.width;
			float percentY = Input.mousePosition.y / Screen.height;
			// Positions are fractions of the screen size. Example: width 1000 and x = 50 give 0.05
			// < 0.1, so MoveLeft. Screen y grows upward, so a low percentY is compared with
			// topPercent and calls MoveDown.
			if (percentX >= 0 && percentX <= 1 && percentY >= 0 && percentY <= 1) {
				if (percentX < leftPercent) {
					camera.MoveLeft();
				}
				if (percentY < topPercent) {
					camera.MoveDown();
				}
				if (percentX > 1 - rightPercent) {
					camera.MoveRight();
				}
				if (percentY > 1 - bottomPercent) {
					camera.MoveUp();
				}
			}
		}
	}
	
}
