// Stand-in for Unity's scene objects: a plain holder of objects whose messages Engine calls by name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in Unity, a destroyed object equals null and is false.
		public static bool operator ==(Object a, Object b) {
			bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		/// <summary>
		/// Only the object's own components are copied, shallowly; objects parented to the original
		/// are not cloned, unlike Unity, which clones the whole hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			var copy = new GameObject(original.name + "(Clone)") { layer = original.layer, activeSelf = false };
			copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
			copy.components.ForEach(c => c.gameObject = copy);
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			copy.SetActive(original.activeSelf);
			return copy;
		}

		public static void Destroy(Object obj) {
			// Takes effect at once, unlike Unity, which destroys at the end of the frame.
			obj.destroyed = true;
			if (obj is GameObject go) {
				Engine.objects.Remove(go);
				go.components.ForEach(c => c.destroyed = true);
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object {
		public Transform transform;
		public int layer;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			// Only this object's own behaviours get OnEnable or OnDisable here; Unity also sends
			// them to behaviours on child objects.
			components.OfType<MonoBehaviour>().ToList().ForEach(value ? enable : b => Engine.send(b, "OnDisable"));
		}

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			if (activeSelf && component is MonoBehaviour b) enable(b);
			return component;
		}

		// Awake runs once, on the first activation; OnEnable on every one.
		static void enable(MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				Engine.send(b, "Awake");
			}
			Engine.send(b, "OnEnable");
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		// Itself first, then the objects whose transform.parent leads here.
		public T[] GetComponentsInChildren<T>() =>
			components.OfType<T>().Concat(Engine.objects.Where(o => o.transform.parent == transform).SelectMany(o => o.GetComponentsInChildren<T>())).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	// Positions are kept as given: a parent only groups objects.
	public class Transform : Component {
		public Vector3 position, eulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent;
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });

		public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
	}
}
