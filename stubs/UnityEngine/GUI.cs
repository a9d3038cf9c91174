// Plain stand-in for Unity's engine: the immediate-mode GUI. Nothing is drawn; each control is
// recorded in Host.controls, and a pending click goes to the first Button or Toggle under it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color white { get { return new Color (1f, 1f, 1f); } }
	}

	public class Texture2D : Object
	{
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}

	public class GUIContent
	{
		public string text;

		public GUIContent (string text)
		{
			this.text = text;
		}
	}

	public class RectOffset
	{
		public int top, right;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name;
		public int fontSize;
		public RectOffset padding = new RectOffset ();
		public RectOffset overflow = new RectOffset ();
		public GUIStyleState normal = new GUIStyleState ();
		public GUIStyleState active = new GUIStyleState ();

		public Vector2 CalcSize (GUIContent content)
		{
			// A fixed estimate of 0.6 × fontSize per character wide and 1.25 × fontSize high,
			// where Unity measures the font; "OK" at size 20 gives 24 by 25.
			return new Vector2 (content.text.Length * fontSize * 0.6f, fontSize * 1.25f);
		}

		public static implicit operator GUIStyle (string str)
		{
			return GUI.skin.GetStyle (str);
		}
	}

	public class GUISkin : Object
	{
		internal Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle> ();

		public GUIStyle GetStyle (string styleName)
		{
			if (!styles.ContainsKey (styleName)) {
				Console.Error.WriteLine ("Unable to find style '" + styleName + "' in skin '" + name + "'");
				return new GUIStyle { name = styleName };
			}
			return styles [styleName];
		}
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static int depth;

		static bool Draw (string kind, string style, string text, Rect position, bool takesClick)
		{
			Host.controls.Add (new Control (kind, style, text, position));
			if (!takesClick || Host.click == null || !position.Contains (Host.click.Value)) {
				return false;
			}
			Host.click = null;
			return true;
		}

		public static bool Button (Rect position, string text, GUIStyle style)
		{
			// One recorded click inside the rect returns true, where Unity's Button needs a press
			// and a release over it.
			return Draw ("Button", style.name, text, position, true);
		}

		public static bool Toggle (Rect position, bool value, string text, GUIStyle style)
		{
			return Draw (value ? "Toggle[x]" : "Toggle[ ]", style.name, text, position, true) != value;
		}

		public static void Box (Rect position, string text)
		{
			Draw ("Box", "box", text, position, false);
		}

		public static void Label (Rect position, string text, GUIStyle style)
		{
			Draw ("Label", style.name, text, position, false);
		}

		public static void DrawTexture (Rect position, Texture2D image)
		{
			Draw ("Texture", "-", image == null ? null : image.name, position, false);
		}
	}
}
