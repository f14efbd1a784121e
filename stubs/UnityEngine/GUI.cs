// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): groups that offset and clip, and
// buttons that answer a click; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextClipping { Overflow, Clip }

	public class Event
	{
		public static Event current { get; } = new Event();

		/// <summary>In GUI coordinates, from the top left of the screen.</summary>
		public Vector2 mousePosition;
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public TextClipping clipping;
		public float fixedHeight;
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public Font font;
		public GUIStyle label = new GUIStyle();

		public GUIStyle GetStyle(string styleName)
		{
			if (styleName.ToLowerInvariant() == "label")
				return label;
			if (!styles.ContainsKey(styleName))
				styles[styleName] = new GUIStyle();
			return styles[styleName];
		}
	}

	public static class GUIUtility
	{
		/// <summary>A point in screen coordinates, relative to the current group.</summary>
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint - GUI.Offset; }
	}

	public static class GUI
	{
		// The open groups, in screen coordinates.
		static readonly Stack<Rect> groups = new Stack<Rect>();

		public static GUISkin skin { get; set; } = new GUISkin();

		internal static Vector2 Offset { get { return groups.Count == 0 ? new Vector2(0, 0) : new Vector2(groups.Peek().x, groups.Peek().y); } }

		internal static void BeginFrame() { groups.Clear(); }

		public static void BeginGroup(Rect position)
		{
			Vector2 offset = Offset;
			groups.Push(new Rect(offset.x + position.x, offset.y + position.y, position.width, position.height));
		}

		public static void EndGroup() { groups.Pop(); }

		public static void Label(Rect position, string text) { }

		public static void Label(Rect position, string text, GUIStyle style) { }

		public static void DrawTexture(Rect position, Texture2D image) { }

		/// <summary>True in the frame the mouse button comes up inside the button and inside every
		/// enclosing group.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Vector2 mouse = Event.current.mousePosition;
			Vector2 offset = Offset;
			Rect onScreen = new Rect(offset.x + position.x, offset.y + position.y, position.width, position.height);
			return Input.GetMouseButtonUp(0) && onScreen.Contains(mouse) && groups.All(g => g.Contains(mouse));
		}
	}
}
