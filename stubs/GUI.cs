// Stand-in for the Unity engine's immediate-mode GUI and GUI elements: not Unity. Each control
// drawn records a line in Engine.Drawn; a button is clicked in the frame the left mouse button is
// released over it (GUI coordinates: origin top-left).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image) { this.image = image; }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public class RectOffset
	{
		public int left;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset margin = new RectOffset();
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUISkin() { name = "GUISkin"; }
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin { name = "Default" };
		static GUISkin currentSkin = defaultSkin;
		public static Color color = Color.white, backgroundColor = Color.white;
		public static bool enabled = true;
		public static string tooltip = "";

		public static GUISkin skin { get { return currentSkin; } set { currentSkin = value ?? defaultSkin; } }

		internal static void Reset() { currentSkin = defaultSkin; color = backgroundColor = Color.white; enabled = true; tooltip = ""; }
		internal static void BeginFrame() { tooltip = ""; }

		static Vector2 Mouse { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		static string Describe(GUIContent content)
		{
			if (content == null) return "";
			if (!string.IsNullOrEmpty(content.text)) return content.text;
			return content.image != null ? "[" + content.image.name + "]" : "";
		}

		static void Record(string kind, Rect r, GUIContent content)
		{
			Engine.Drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1},{2},{3},{4}) {5}", kind, r.x, r.y, r.width, r.height, Describe(content)));
			if (content != null && !string.IsNullOrEmpty(content.tooltip) && r.Contains(Mouse)) tooltip = content.tooltip;
		}

		static bool Released(Rect r) { return enabled && Input.GetMouseButtonUp(0) && r.Contains(Mouse); }

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text)); }
		public static void Label(Rect position, GUIContent content) { Record("Label", position, content); }
		/// <summary>
		/// The style is ignored here and the text is drawn as a plain label, unlike Unity, which
		/// draws it with the given style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text)); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text)); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image)); }
		public static void Box(Rect position, GUIContent content) { Record("Box", position, content); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text)); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image)); }
		/// <summary>
		/// The stub reports a click whenever the left button is released inside the rect, even if
		/// the press began elsewhere; Unity's button returns true only when the press also started
		/// on the same button.
		/// </summary>
		public static bool Button(Rect position, GUIContent content) { Record("Button", position, content); return Released(position); }
		/// <summary>
		/// The style argument is ignored here, unlike Unity, which uses it for drawing and layout.
		/// </summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content); }

		public static int Toolbar(Rect position, int selected, Texture[] images)
		{
			return Toolbar(position, selected, System.Array.ConvertAll(images, t => new GUIContent(t)));
		}
		public static int Toolbar(Rect position, int selected, GUIContent[] contents)
		{
			int result = selected;
			float w = contents.Length == 0 ? 0 : position.width / contents.Length;
			List<string> names = new List<string>();
			for (int i = 0; i < contents.Length; i++)
			{
				Rect cell = new Rect(position.x + i * w, position.y, w, position.height);
				names.Add((i == selected ? "*" : "") + Describe(contents[i]));
				if (!string.IsNullOrEmpty(contents[i].tooltip) && cell.Contains(Mouse)) tooltip = contents[i].tooltip;
				if (Released(cell)) result = i;
			}
			Engine.Drawn.Add(string.Format(CultureInfo.InvariantCulture, "Toolbar ({0},{1},{2},{3}) {4}", position.x, position.y, position.width, position.height, string.Join("|", names)));
			return result;
		}

		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
		{
			// The bar is only recorded, and the stub always returns the value it was given; in
			// Unity the user can drag the bar to change that value.
			Record("HorizontalScrollbar", position, new GUIContent(value.ToString(CultureInfo.InvariantCulture)));
			return value;
		}
	}

	public class GUIElement : Behaviour
	{
		// The element covers the viewport rect centred on the transform's x, y, sized by its scale.
		internal Rect ScreenRect
		{
			get
			{
				Vector3 p = transform.position, s = transform.localScale;
				return new Rect((p.x - s.x / 2) * Screen.width, (p.y - s.y / 2) * Screen.height, s.x * Screen.width, s.y * Screen.height);
			}
		}
		public bool HitTest(Vector3 screenPosition) { return ScreenRect.Contains(screenPosition); }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
	}
}
