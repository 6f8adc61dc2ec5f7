// A plain stand-in of the Unity engine: the object model (Object, GameObject, Component, Transform,
// MonoBehaviour) with Unity's fake null for destroyed objects and Instantiate that clones a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }

		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, null) || a.destroyed ? ReferenceEquals(b, null) || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }
		/// <summary>
		/// In this stub a non-root object, or a component on one, marks its whole root hierarchy as
		/// kept. Unity accepts only root objects and, for any other object, logs a warning and
		/// keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { var go = obj as GameObject ?? (obj as Component)?.gameObject; if (go) go.transform.root.gameObject.keep = true; }

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static Object Instantiate(Object original) {
			if (original is GameObject go) return Engine.clone(go);
			// If the GameObject holds several components of the given type, this stub returns the
			// clone's first one of that type. Unity returns the copy of the very component passed
			// in.
			if (original is Component c) return Engine.clone(c.gameObject).GetComponent(c.GetType());
			var copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		/// <summary>
		/// Only components of active objects are searched here, so asking for GameObject yields
		/// nothing. Unity finds active GameObjects as well.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, scene = true;
		bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) {
			this.name = name;
			AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			Engine.objects.Add(this);
			foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (value == active) return;
			bool was = activeInHierarchy;
			if (!value) Engine.setActive(this, false, was);
			active = value;
			if (value) Engine.setActive(this, true, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			if (type == typeof(RectTransform) && components.Count > 0) return transform.toRect();
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.added(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			if (!includeInactive && !activeInHierarchy) return new T[0];
			var list = new List<T>(GetComponents<T>());
			foreach (var child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return list.ToArray();
		}
		public T GetComponentInParent<T>() {
			for (var t = transform; t != null; t = t.parent) { var c = t.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public bool CompareTag(string t) => gameObject.tag == t;
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started;
		public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
		public bool enabled {
			get => _enabled;
			set {
				if (value == _enabled) return;
				_enabled = value;
				if (gameObject.activeInHierarchy && awoken) Engine.send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.step();
			return c;
		}
		public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; }
	}

	public class ScriptableObject : Object { }

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal float resumeAt;
		internal Coroutine waitingFor;

		// Runs the routine until it yields something that is not finished yet.
		internal void step() {
			while (!done) {
				if (owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
				if (waitingFor != null) { if (!waitingFor.done) return; waitingFor = null; }
				if (Time.time < resumeAt) return;
				var top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
				switch (top.Current) {
					case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: endOfFrame = true; return;
					case Coroutine c: waitingFor = c; break;
					case IEnumerator e: stack.Push(e); break;
					default: resumeAt = Time.time + 1e-6f; return;
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		/// <summary>
		/// This stub matches only direct children, by exact name. Unity also accepts a path such as
		/// "A/B" to search deeper.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

		public void SetParent(Transform p, bool worldPositionStays = true) {
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy, will = gameObject.activeSelf && (p == null || p.gameObject.activeInHierarchy);
			// Scripts are disabled while still active, and enabled once they are.
			if (was && !will) Engine.setActive(gameObject, false, was);
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			if (!was && will) Engine.setActive(gameObject, true, was);
		}

		public Matrix4x4 localToWorldMatrix => (_parent == null ? Matrix4x4.identity : _parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

		public Vector3 position {
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

		// Turns this Transform into a RectTransform in place, as Unity does when a UI component is added.
		internal RectTransform toRect() {
			if (this is RectTransform r) return r;
			r = new RectTransform { gameObject = gameObject, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
			r._parent = _parent; r.children = children;
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = r;
			foreach (var c in children) c._parent = r;
			gameObject.components[0] = r;
			return r;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Here it is simply the x and y of localPosition. Unity measures it from the anchor
		/// reference point, so the two agree only when the anchors sit on the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}
}
