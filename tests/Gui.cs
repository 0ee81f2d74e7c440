using UnityEngine;

static class Gui
{
	// A left click at a point in GUI coordinates (origin top left): pressed in one frame,
	// released in the next.
	public static void Click(float x, float y)
	{
		Engine.MoveMouse(x, Screen.height - y);
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
	}
}
