// Stand-in for the Unity engine, which is not rebuilt here: scene objects, components and assets,
// with only the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		internal readonly List<Component> components = new List<Component>();

		/// <summary>
		/// A new GameObject, with its Transform, joins the scene that is being built or running.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			PlayerLoop.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found)
					return found;
			}
			return null;
		}
	}

	public class Component
	{
		public GameObject gameObject;
		internal bool started;

		public Transform transform
		{
			get { return gameObject.GetComponent<Transform>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Calls the method of that name on every component of this GameObject.
		/// </summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component component in gameObject.components.ToArray())
				received |= PlayerLoop.Send(component, methodName);
			if (!received)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the routine to its first yield now; the player loop resumes it after that.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			PlayerLoop.Step(new PlayerLoop.Routine { body = routine });
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Texture
	{
		public string name;

		public Texture(string name)
		{
			this.name = name;
		}
	}

	public class AudioClip
	{
		public string name;

		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// No sound device here: a clip that plays prints one line that names it.
	/// </summary>
	public class AudioSource : Component
	{
		public bool mute;

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute)
				Console.WriteLine("sound: " + clip.name);
		}
	}

	public class GUIStyle
	{
		public int fontSize;
		public float fixedWidth;
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle(), box = new GUIStyle(), label = new GUIStyle(), verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
	}
}
