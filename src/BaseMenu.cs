/*
 * Draws a titled box of stacked buttons with Unity's immediate-mode GUI; subclasses supply the
 * labels and click delegates through DefineMenu, which Init stores. OnGUI runs Init if Start has
 * not, and recomputes size and position on every call. It then draws each button, running its
 * delegate on click and its hover delegate while the mouse is over it. A per-button skin replaces
 * GUI.skin and stays in effect for the buttons after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseMenu : MonoBehaviour {

	public delegate void HoverAction( string key, EventArgs e );
	
	public GUISkin skin;
	public Dictionary<string, GUISkin> buttonSkins;
	
	protected Dictionary<string, MenuAction> menuActions;
	public Dictionary<string, HoverAction> hoverActions;
	
	public float width = 100;
	public float buttonHeight = 20;
	public float padding = 5;
	public float verticalPadding = 10;
	public float topOffset = 25;
	public string title = "Menu";
	public bool centered = true;
	
	private float height;
	
	private float halfWidth;
	private float halfHeight;
	
	public float left;
	public float top;
	public Rect layout;
	
	private bool initCalled = false;
	
	public void Awake() {
		useGUILayout = false;
	}
	
	public void Start() {
		Init();
	}
	
	protected void Init() {
		menuActions = DefineMenu();
		
		initCalled = true;
	}
	
	protected abstract Dictionary<string, MenuAction> DefineMenu();
	
	public void Hide() {
		enabled = false;
	}
	
	public void Show() {
		enabled = true;
	}
	
	protected void UpdateDisplayValues() {
		//height is determined by the number of buttons, buttons and padding associated
		height = menuActions.Count * (verticalPadding + buttonHeight) + topOffset + padding - verticalPadding;
		
		halfWidth = width * 0.5f;
		halfHeight = height * 0.5f;
		
		// When not centered, left and top keep whatever values were set in the Inspector or by
		// other code.
		if (centered) {
			left = Screen.width * 0.5f - halfWidth;
			top = Screen.height * 0.5f - halfHeight;
		}
	}
	
	protected void OnGUI() {
		// Covers subclasses whose own Start does not call Init, such as DefeatMenu.
		if (!initCalled) {
			Init();
		}
		
		UpdateDisplayValues();
		
		if (skin != null) {
			GUI.skin = skin;
		}
		
		layout = new Rect(left, top, width + (padding * 2), height);
		
		GUI.Box(layout,
			title);
	
		
		int index = 0;
		
		// Input.mousePosition has its origin at the bottom left while GUI rects use the top left,
		// so y is flipped before hit-testing.
		Vector2 screenMousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		
		foreach(KeyValuePair<string, MenuAction> pair in menuActions) {
			
			if(buttonSkins != null && buttonSkins.ContainsKey(pair.Key)) {
				GUI.skin = buttonSkins[pair.Key];
			}
			
			Rect buttonLayout = new Rect(left + padding, top + topOffset + (index * buttonHeight) + (index * verticalPadding),
				width, buttonHeight);
			
			if(GUI.Button(buttonLayout,
				pair.Key)) {
				
				pair.Value();
				
			}
			index++;
			
			if (hoverActions != null && hoverActions.ContainsKey(pair.Key)
				&& buttonLayout.Contains(screenMousePos)) {
				
				// Fires on every GUI event while the pointer is inside, with null event args.
				hoverActions[pair.Key]( pair.Key, null );
				
			}
			
			
		}
	}
}
