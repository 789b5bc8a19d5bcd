// Stand-in for Unity's immediate-mode GUI and its renderer, which are not rebuilt here: each OnGUI pass
// is printed as text in the terminal when it differs from the screen printed last, and each line typed
// on stdin clicks the button whose text it is.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum EventType { Repaint }

	/// <summary>
	/// The event that an OnGUI pass handles: here one pass a frame, which is also that frame's repaint.
	/// </summary>
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		internal static readonly ConcurrentQueue<string> clicks = new ConcurrentQueue<string>();
		static readonly List<KeyValuePair<float, string>> drawn = new List<KeyValuePair<float, string>>();
		static string click, printed;

		internal static void BeginPass()
		{
			drawn.Clear();
			clicks.TryDequeue(out click);
		}

		/// <summary>
		/// Items with the same top edge, one after another, share a line.
		/// </summary>
		internal static void EndPass()
		{
			if (click != null)
				Console.WriteLine("(no button \"" + click.Trim() + "\" on this screen)");
			StringBuilder screen = new StringBuilder("----------------------------------------");
			for (int i = 0; i < drawn.Count; i++)
			{
				screen.Append(i > 0 && drawn[i].Key == drawn[i - 1].Key ? " " : "\n");
				screen.Append(drawn[i].Value);
			}
			string text = screen.ToString();
			if (text != printed)
			{
				printed = text;
				Console.WriteLine(printed);
			}
		}

		static void Draw(Rect position, string text)
		{
			drawn.Add(new KeyValuePair<float, string>(position.y, text));
		}

		public static void Box(Rect position, string text)
		{
			Draw(position, "[" + text + "]");
		}

		public static void Label(Rect position, string text)
		{
			Draw(position, text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Draw(position, "{" + image.name + "}");
		}

		/// <summary>
		/// True for the first button in the pass whose text is the line typed, ignoring case and blanks.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			Draw(position, "<" + text + ">");
			if (click == null || !string.Equals(click.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase))
				return false;
			click = null;
			return true;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}
}
