using UnityEngine;

public class Utils
{
	public static void rendererEnable (GameObject obj, bool enable)
	{
		((Renderer)obj.GetComponent (typeof(Renderer))).enabled = enable;
	}

	public static void Log (string message)
	{
		Debug.Log (message);
	}

	///<summary>
	/// Draws the text in the outline colour shifted by width each way, then in the text colour on top.
	/// The last argument is not read here.
	/// </summary>
	public static void drawOutline (GUIStyle style, string text, Rect rect, Color textColour, Color outlineColour, int width, bool unused)
	{
		Color oldColour = style.normal.textColor;
		style.normal.textColor = outlineColour;
		GUI.Label (new Rect (rect.x - width, rect.y, rect.width, rect.height), text, style);
		GUI.Label (new Rect (rect.x + width, rect.y, rect.width, rect.height), text, style);
		GUI.Label (new Rect (rect.x, rect.y - width, rect.width, rect.height), text, style);
		GUI.Label (new Rect (rect.x, rect.y + width, rect.width, rect.height), text, style);
		style.normal.textColor = textColour;
		GUI.Label (rect, text, style);
		style.normal.textColor = oldColour;
	}
}
