// Stand-in for the Unity engine, which is not rebuilt here: its value types and static helpers,
// with only the members that src/ calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public static readonly Vector2 zero = new Vector2();
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// A fixed landscape screen.
	/// </summary>
	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 800; }
		}

		public static int sleepTimeout;
	}

	public static class Time
	{
		/// <summary>
		/// The player loop runs 50 frames a second.
		/// </summary>
		public static float deltaTime
		{
			get { return 0.02f; }
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static float Round(float f)
		{
			return (float)Math.Round(f);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// A whole number from min up to max, max excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Application
	{
		public static bool runInBackground;

		/// <summary>
		/// The scene is replaced at the end of the frame.
		/// </summary>
		public static void LoadLevel(int index)
		{
			PlayerLoop.levelToLoad = index;
		}

		/// <summary>
		/// The program ends at the end of the frame.
		/// </summary>
		public static void Quit()
		{
			PlayerLoop.quitting = true;
		}
	}
}
