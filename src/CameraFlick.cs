/*
 * Only while the left mouse button is held and the right one is not, mouse movement pushes the
 * camera's offset velocity along its two axes, scaled by zoom and frame time.
 */
using UnityEngine;

public class CameraFlick : MonoBehaviour {

	public const string MOUSE_X = "Mouse X";
	public const string MOUSE_Y = "Mouse Y";	
	public MaxCamera maxCamera;

	public float baseFlickTranslateRate = 100f;
	public float variableFlickTranslateRate = 500f;

	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButton(0) && !Input.GetMouseButton(1)){

			// The rate grows with zoom: at ZoomPercent 0.5 with the defaults, 100 + 500 * 0.5 =
			// 350.
			float translateRate = baseFlickTranslateRate + variableFlickTranslateRate * maxCamera.ZoomPercent;

			float xAxis = Input.GetAxis(MOUSE_Y);
			float yAxis = Input.GetAxis(MOUSE_X);


			if(xAxis < .1f && xAxis > -.1f){
				xAxis = 0;
			}

			if(yAxis < .1f && yAxis > -.1f){
				yAxis = 0;
			}


			maxCamera.offsetVelocity += maxCamera.Axis * xAxis * translateRate * Time.deltaTime;
			maxCamera.offsetVelocity -= maxCamera.OtherAxis * yAxis * translateRate * Time.deltaTime;
		}
	}
}
