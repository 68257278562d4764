// Stand-in for Unity's player loop, Time, Input, GUILayout, PlayerPrefs and Debug. Engine,
// Input.mouseHeld and GUILayout.clicked are the host's calls, for the example and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Engine {
		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public float due, rate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();

		public static void Clear() {
			objects.Clear();
			invokes.Clear();
		}

		// One frame: Start for new behaviours, FixedUpdate, physics, Update, due invokes, LateUpdate, OnGUI.
		public static void Step(float seconds) {
			Time.deltaTime = Time.fixedDeltaTime = seconds;
			Time.time += seconds;
			Input.nextFrame();
			foreach (var b in behaviours().Where(b => !b.started)) {
				b.started = true;
				send(b, "Start");
			}
			sendAll("FixedUpdate");
			foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic)) {
				body.velocity = body.velocity * Math.Max(0, 1 - body.drag * seconds);
				body.transform.position = body.transform.position + body.velocity * seconds;
			}
			sendAll("Update");
			foreach (var i in invokes.ToArray()) {
				if (i.target.destroyed) invokes.Remove(i);
				// The margin keeps float time from missing a due moment by a rounding error.
				if (!invokes.Contains(i) || i.due > Time.time + 1e-4f) continue;
				if (i.rate > 0) i.due += i.rate;
				else invokes.Remove(i);
				send(i.target, i.method);
			}
			sendAll("LateUpdate");
			GUILayout.buttonCount = 0;
			sendAll("OnGUI");
			GUILayout.clicked = -1;
		}

		static MonoBehaviour[] behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

		static void sendAll(string message) {
			foreach (var b in behaviours())
				if (!b.destroyed && b.gameObject.activeInHierarchy) send(b, message);
		}

		// The most derived class's method wins, private ones too.
		internal static void send(MonoBehaviour target, string message, params object[] args) {
			for (var type = target.GetType(); type != null; type = type.BaseType) {
				var method = type.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method == null) continue;
				try {
					method.Invoke(target, args.Length == 0 ? null : args);
				} catch (TargetInvocationException e) {
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return;
			}
		}
	}

	public static class Time {
		public static float time, deltaTime, fixedDeltaTime;
	}

	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		static bool wasHeld, down, up;

		internal static void nextFrame() {
			down = mouseHeld && !wasHeld;
			up = !mouseHeld && wasHeld;
			wasHeld = mouseHeld;
		}

		public static bool GetMouseButton(int button) => mouseHeld;
		public static bool GetMouseButtonDown(int button) => down;
		public static bool GetMouseButtonUp(int button) => up;
	}

	public static class GUILayout {
		// The place, from 0, of the button that the next OnGUI pass clicks.
		public static int clicked = -1;
		internal static int buttonCount;

		public static bool Button(string text) => buttonCount++ == clicked;
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var value) ? value : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class HideInInspector : Attribute {
	}
}
