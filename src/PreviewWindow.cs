/*
 * Draws a preview box at x, with an optional cost line above a description.
 */
using UnityEngine;

public class PreviewWindow
{
	public string key;
	public string description;
	public string resourceDescription;
	public string cost;
	public float padding;
	public float x;
	
	public void Draw()
	{
		// Input.mousePosition counts y from the bottom and GUI counts from the top, so y is
		// flipped to follow the cursor.
		Draw (Screen.height - Input.mousePosition.y);

	}

	public void Draw(float height)
	{

		float width = 160;
		Vector2 start = new Vector2(x, height);
		
		//measured in pixels
		Rect layout = new Rect(start.x, start.y, width + padding * 2, 100 + padding * 2);
		// The box is 160 by 100 plus padding on each side, so padding 5 gives 170 by 110.
		GUI.Box(layout	, string.Empty);
		start.x += padding;
		start.y += padding;
		if(resourceDescription != null)
		{
			Rect resourceLayout = new Rect(start.x, start.y, width, 20);
			GUI.Label(resourceLayout, ("Cost: " + resourceDescription + cost));
			start.y += 20 + padding;
			
		}
		Rect textLayout = new Rect(start.x, start.y, width, 80);
		GUI.Label(textLayout, description);
	}
}
