/*
 * Draws a box listing each hormone's name above a scrollbar whose thumb shows its current value
 * between its minimum and maximum; the scrollbar's return value is discarded, so it only displays.
 */
using System.Collections.Generic;
using UnityEngine;

public class HormoneDisplay : MonoBehaviour {
	
	public List<PHormone> hormones = new List<PHormone>();
	
	// Use this for initialization
	void Start () {
	}
	
	void OnGUI() {
		Vector2 layout = new Vector2(15, 15);
		
		// Each hormone takes 40 pixels, a label plus a bar, below a 30-pixel header; for example,
		// two hormones give a 120-pixel box.
		GUI.Box(new Rect(layout.x, layout.y, 120, hormones.Count * 40 + 40 ), "Hormones");
		
		layout.x += 10;
		layout.y += 30;
		
		foreach(PHormone hormone in hormones) {
			GUI.Label( new Rect( layout.x, layout.y, 100, 20 ), hormone.HormoneName );
			layout.y += 20;
			Rect scrollBarLayout = new Rect( layout.x, layout.y, 100, 20 );
			layout.y += 20;
			GUI.HorizontalScrollbar(scrollBarLayout, hormone.currentValue, 1.0f, hormone.MinValue, hormone.MaxValue);
		}
	}
	
}
