// Stand-in for Unity's engine: the frame loop, scene loading and the pointer, for the host and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static string pendingLoad;
		internal static int frames;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<GameObject> pressed = new List<GameObject>();
		static Vector3? press;
		static Vector3? release;
		static KeyCode? key;
		static int invocationCount;

		class Invocation
		{
			public MonoBehaviour Target;
			public string Method;
			public float Due;
			public float Rate;
			public int Order;
		}

		/// <summary>
		/// Set by Application.Quit.
		/// </summary>
		public static bool HasQuit { get; internal set; }

		/// <summary>
		/// The GameObjects in the scene, in the order they were made.
		/// </summary>
		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go.InScene)
					{
						yield return go;
					}
				}
			}
		}

		/// <summary>
		/// Application.LoadLevel(name) runs this builder, then Awake on what it made.
		/// </summary>
		public static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		/// <summary>
		/// Keeps the object and its children out of the scene, for Instantiate to copy in.
		/// </summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		public static void Press(float x, float y)
		{
			press = new Vector3(x, y);
		}

		public static void Release(float x, float y)
		{
			release = new Vector3(x, y);
		}

		public static void PressKey(KeyCode code)
		{
			key = code;
		}

		internal static void Schedule(MonoBehaviour target, string method, float delay, float rate)
		{
			invocations.Add(new Invocation { Target = target, Method = method, Due = Time.time + delay, Rate = rate, Order = invocationCount++ });
		}

		internal static void Awake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
				{
					b.awoken = true;
					b.Send("Awake");
				}
			}
		}

		/// <summary>
		/// Runs one frame: Start for new behaviours, Update, the pointer's messages, the bodies'
		/// moves, due invokes, destroys and a pending load.
		/// </summary>
		public static void Step()
		{
			frames++;
			Input.mouseDown = press.HasValue;
			Input.mouseUp = release.HasValue;
			Input.keyDown = key;
			Input.mousePosition = press ?? release ?? Input.mousePosition;

			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects)
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour b && b.awoken)
					{
						live.Add(b);
					}
				}
			}

			foreach (MonoBehaviour b in live)
			{
				if (!b.started && !b.destroyed)
				{
					b.started = true;
					b.Send("Start");
				}
			}

			foreach (MonoBehaviour b in live)
			{
				if (!b.destroyed)
				{
					b.Send("Update");
				}
			}

			Point();
			foreach (GameObject go in SceneObjects)
			{
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body is not null)
				{
					// Bodies move by velocity times a fixed 1/60 second, with no gravity or
					// collision, unlike Unity, where a Rigidbody2D falls under gravity by default.
					go.transform.position = go.transform.position + new Vector3(body.velocity.x * FrameTime, body.velocity.y * FrameTime);
				}
			}

			RunInvocations();

			foreach (Object obj in doomed.ToArray())
			{
				DestroyNow(obj);
			}
			doomed.Clear();

			if (pendingLoad != null)
			{
				Load();
			}

			press = null;
			release = null;
			key = null;
			Input.mouseDown = false;
			Input.mouseUp = false;
			Input.keyDown = null;
		}

		static void Point()
		{
			if (press.HasValue)
			{
				pressed.Clear();
				// Every in-scene object whose box holds the press gets OnMouseDown, unlike Unity,
				// which sends it only to the collider its ray hits first.
				foreach (GameObject go in SceneObjects)
				{
					if (Over(go, press.Value))
					{
						pressed.Add(go);
						SendAll(go, "OnMouseDown");
					}
				}
			}

			if (release.HasValue)
			{
				foreach (GameObject go in pressed)
				{
					// OnMouseExit comes only at release, when the pointer is off the object; Unity
					// sends it whenever the pointer leaves, pressed or not.
					SendAll(go, Over(go, release.Value) ? "OnMouseUpAsButton" : "OnMouseExit");
				}
				pressed.Clear();
			}
		}

		static bool Over(GameObject go, Vector3 point)
		{
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			Vector3 at = go.transform.position;
			return box is not null && go.InScene && Math.Abs(point.x - at.x) <= box.size.x / 2 && Math.Abs(point.y - at.y) <= box.size.y / 2;
		}

		static void SendAll(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && b.awoken && !b.destroyed)
				{
					b.Send(message);
				}
			}
		}

		static void RunInvocations()
		{
			while (true)
			{
				Invocation next = null;
				foreach (Invocation i in invocations)
				{
					if (i.Due <= Time.time && (next == null || i.Due < next.Due || (i.Due == next.Due && i.Order < next.Order)))
					{
						next = i;
					}
				}

				if (next == null)
				{
					return;
				}

				invocations.Remove(next);
				if (next.Target.destroyed)
				{
					continue;
				}

				if (next.Rate >= 0)
				{
					Schedule(next.Target, next.Method, next.Due + next.Rate - Time.time, next.Rate);
				}
				next.Target.Send(next.Method);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				go.transform.SetParent(null);
				DestroyTree(go);
			}
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children)
			{
				DestroyTree(child.gameObject);
			}
		}

		static void Load()
		{
			string name = pendingLoad;
			pendingLoad = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.Root.kept)
				{
					DestroyTree(go);
				}
			}

			int first = objects.Count;
			scenes[name]();
			for (int i = first; i < objects.Count; i++)
			{
				if (objects[i].InScene)
				{
					Awake(objects[i]);
				}
			}
			Console.WriteLine("scene " + name);
		}
	}
}
