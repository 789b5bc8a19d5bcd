// Stand-in for the Unity engine's player, which is not rebuilt here: it holds the running scene and
// runs its frames, about 50 a second in real time, as Unity does.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal class Routine
		{
			internal IEnumerator body;
			internal double resumeAt;
			internal int frame;
		}

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static int levelToLoad = -1;
		internal static bool quitting;
		static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frame;
		static double time;

		/// <summary>
		/// Builds scene 0 and runs frames until Application.Quit(). Each line typed on stdin is a click.
		/// </summary>
		public static void Run(params Action[] scenes)
		{
			Thread input = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					GUI.clicks.Enqueue(line);
			});
			input.IsBackground = true;
			input.Start();

			scenes[0]();
			Stopwatch clock = Stopwatch.StartNew();
			for (frame = 0; !quitting; frame++)
			{
				time = frame * (double)Time.deltaTime;
				while (events.TryDequeue(out Action queued))
					queued();
				foreach (Component component in Components())
				{
					if (!component.started)
					{
						component.started = true;
						Send(component, "Start");
					}
				}
				Broadcast("FixedUpdate");
				foreach (Routine routine in routines.ToArray())
				{
					if (routine.frame < frame && time + 1e-6 >= routine.resumeAt)
					{
						routines.Remove(routine);
						Step(routine);
					}
				}
				GUI.BeginPass();
				Broadcast("OnGUI");
				GUI.EndPass();

				if (levelToLoad >= 0)
				{
					scene.Clear();
					routines.Clear();
					scenes[levelToLoad]();
					levelToLoad = -1;
				}
				long wait = (frame + 1) * 20 - clock.ElapsedMilliseconds;
				if (wait > 0)
					Thread.Sleep((int)wait);
			}
		}

		/// <summary>
		/// What another thread hands to the scripts; the loop runs it at the start of a frame.
		/// </summary>
		internal static void Queue(Action action)
		{
			events.Enqueue(action);
		}

		static List<MonoBehaviour> Components()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject gameObject in scene.ToArray())
			{
				foreach (Component component in gameObject.components.ToArray())
				{
					if (component is MonoBehaviour script)
						found.Add(script);
				}
			}
			return found;
		}

		/// <summary>
		/// Sends a message to every script in the scene.
		/// </summary>
		internal static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour script in Components())
				Send(script, message, args);
		}

		/// <summary>
		/// Calls the method of that name, whatever its access; one that returns IEnumerator runs as a coroutine.
		/// An exception is printed on stderr and the loop goes on. False when the component has no such method.
		/// </summary>
		internal static bool Send(Component target, string message, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return false;
			Invoke(target, method, args);
			return true;
		}

		internal static void Invoke(Component target, MethodInfo method, object[] args)
		{
			try
			{
				object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator routine)
					((MonoBehaviour)target).StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.InnerException ?? e);
			}
		}

		/// <summary>
		/// Runs a coroutine to its next yield and schedules the rest: after WaitForSeconds, or on the next frame.
		/// </summary>
		internal static void Step(Routine routine)
		{
			try
			{
				if (!routine.body.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return;
			}
			routine.frame = frame;
			routine.resumeAt = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : time;
			routines.Add(routine);
		}
	}
}
