// Plain stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public class Object {
		string nm;
		internal bool dead;
		public virtual string name { get => nm; set => nm = value; }
		public static bool operator ==(Object a, Object b) { bool an = a is null || a.dead, bn = b is null || b.dead; return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.dead;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";
		public static Object Instantiate(Object original) => World.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => World.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)World.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)World.Clone(original, position, rotation);
		public static void Destroy(Object obj, float t = 0) { if (!(obj is null)) World.doomed.Add((obj, World.now + t)); }
		public static void DontDestroyOnLoad(Object target) { var g = target as GameObject ?? (target as Component)?.go; if (g) g.transform.root.go.keep = true; }
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => World.comps.Where(c => c.go.Live).OfType<T>().ToArray();
	}
	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal bool self = true, prefab, keep;
		internal List<Component> comps = new List<Component>();
		public Transform transform { get; internal set; }
		public GameObject(string name = "New Game Object") { this.name = name; transform = (Transform)Attach(typeof(Transform)); World.roots.Add(this); }
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !dead && (transform.p == null || transform.p.go.activeInHierarchy);
		internal bool Live => activeInHierarchy && !transform.root.go.prefab;
		public void SetActive(bool value) {
			if (self == value) return;
			bool was = Live; self = value;
			World.Changed(this, was);
		}
		internal Component Attach(Type t) {
			World.adding = this;
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this; comps.Add(c); World.comps.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			if (typeof(Transform).IsAssignableFrom(t)) { if (t == typeof(RectTransform) && !(transform is RectTransform)) transform.Become((RectTransform)Attach(t)); return transform; }
			var c = Attach(t);
			if (c is MonoBehaviour m && Live && !World.building) World.Wake(m);
			return c;
		}
		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
		void Collect<T>(List<T> l, bool all) {
			if (!all && !activeInHierarchy) return;
			l.AddRange(comps.OfType<T>());
			foreach (var k in transform.kids) k.go.Collect(l, all);
		}
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (activeInHierarchy) foreach (var m in comps.OfType<MonoBehaviour>().ToArray()) World.Call(m, methodName, value);
		}
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			for (var t = transform; t != null; t = t.p) t.go.SendMessage(methodName, value, options);
		}
		public bool CompareTag(string t) => tag == t;
		public static GameObject Find(string name) {
			var p = name.TrimStart('/').Split('/');
			if (p.Length == 1) return World.All().FirstOrDefault(g => g.name == name);
			return Transform.Path((name.StartsWith("/") ? World.roots : World.All()).Select(g => g.transform), p, 0, true)?.go; // "a/b": below any object, "/a/b": from a root
		}
		public static GameObject FindGameObjectWithTag(string tag) => World.All().FirstOrDefault(g => g.tag == tag);
	}
	public class Component : Object {
		internal GameObject go;
		public Component() { go = World.adding; }
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
	}
	public class Behaviour : Component {
		internal bool en = true;
		/// <summary>
		/// Disabling here calls nothing; Unity calls OnDisable when an enabled behaviour is
		/// disabled.
		/// </summary>
		public bool enabled { get => en; set { if (en == value) return; en = value; if (value && this is MonoBehaviour m && m.awoken && go.Live) World.Call(m, "OnEnable"); } }
	}
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => World.Run(this, routine);
		/// <summary>
		/// This stub stops the iterator whichever behaviour started it; Unity stops only coroutines
		/// started on this behaviour.
		/// </summary>
		public void StopCoroutine(IEnumerator routine) { foreach (var c in World.routines.Where(c => c.it == routine).ToArray()) c.Stop(); }
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopAllCoroutines() { foreach (var c in World.routines.Where(c => c.owner == this).ToArray()) c.Stop(); }
		public static void print(object message) => Debug.Log(message);
	}
	public class Transform : Component {
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
		/// <summary>
		/// Parent rotation is ignored here, only parent position and scale are applied; Unity also
		/// rotates the local position by the parent's rotation.
		/// </summary>
		public Vector3 position { get => p == null ? lp : p.position + Vector3.Scale(p.lossyScale, lp); set => lp = p == null ? value : Div(value - p.position, p.lossyScale); }
		/// <summary>
		/// With a parent, this stub keeps only the z angle; Unity keeps the full 3D rotation.
		/// </summary>
		public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = p == null ? value : Quaternion.Euler(0, 0, value.eulerAngles.z - p.rotation.eulerAngles.z); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
		public Transform parent { get => p; set => SetParent(value); }
		public Transform root => p == null ? this : p.root;
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public void SetParent(Transform parent, bool worldPositionStays = true) {
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool was = go.Live;
			if (p == null) World.roots.Remove(go); else p.kids.Remove(this);
			p = parent;
			if (p == null) World.roots.Add(go); else p.kids.Add(this);
			if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? ws : Div(ws, p.lossyScale); }
			World.Changed(go, was);
		}
		public Transform Find(string name) => Path(kids, name.Split('/'), 0, false);
		public Transform FindChild(string name) => Find(name);
		internal static Transform Path(IEnumerable<Transform> ts, string[] path, int i, bool active) {
			foreach (var t in ts) if (t.go.name == path[i] && (!active || t.go.activeInHierarchy)) { var r = i == path.Length - 1 ? t : Path(t.kids, path, i + 1, active); if (r != null) return r; }
			return null;
		}
		/// <summary>
		/// Only the axis' z part is used, so turns about x or y are dropped; Unity rotates about
		/// any axis.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.Euler(0, 0, axis.z * angle);
		public void Rotate(Vector3 eulers) => Rotate(Vector3.forward, eulers.z);
		internal void Become(RectTransform r) {
			r.lp = lp; r.ls = ls; r.lr = lr; r.p = p; r.kids = kids;
			foreach (var k in kids) k.p = r;
			if (p != null) p.kids[p.kids.IndexOf(this)] = r;
			go.comps.Remove(r); go.comps[0] = r; go.transform = r;
			World.comps.Remove(this); dead = true;
		}
	}
	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta, offsetMin, offsetMax;
		/// <summary>
		/// Here anchoredPosition is just localPosition's x and y; in Unity it is measured from the
		/// anchors, so the two differ unless the anchors meet at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
	}
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
}
