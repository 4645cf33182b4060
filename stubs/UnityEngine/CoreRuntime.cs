// Plain stand-in for the Unity engine's player loop (frames, messages, coroutines, Instantiate, Destroy, scene loading), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine {
	public class YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction {}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner; internal IEnumerator it; internal bool done; internal Func<bool> ready; internal int end = -1; internal Coroutine waiter;
		internal void Stop() { done = true; World.routines.Remove(this); }
	}
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() {}
	}
	public class AsyncOperation : YieldInstruction {
		internal int scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}
	internal static class World {
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<(Object o, double t)> doomed = new List<(Object, double)>();
		internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static List<AsyncOperation> ops = new List<AsyncOperation>();
		internal static AsyncOperation loadingOp;
		internal static GameObject adding;
		internal static bool building, inFrame, atEnd, loading;
		internal static int frame, pending = -1, scene = -1;
		internal static double now, unscaledNow, fixedAcc;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		internal static void Reset() {
			foreach (var c in comps) c.dead = c.go.dead = true;
			foreach (var o in assets.Values) o.dead = true;
			roots.Clear(); comps.Clear(); routines.Clear(); doomed.Clear(); scenes.Clear(); assets.Clear(); ops.Clear();
			loadingOp = null; adding = null; building = inFrame = atEnd = loading = false; frame = 0; pending = scene = -1; now = unscaledNow = fixedAcc = 0;
		}
		internal static IEnumerable<GameObject> All() {
			var st = new Stack<Transform>(roots.Select(g => g.transform).Reverse());
			while (st.Count > 0) { var t = st.Pop(); if (!t.go.activeInHierarchy) continue; yield return t.go; for (int i = t.kids.Count - 1; i >= 0; i--) st.Push(t.kids[i]); }
		}
		internal static bool Call(MonoBehaviour b, string name, object arg = null) {
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out var m)) {
				for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType) m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			if (m == null) return false;
			object r;
			try { r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
			catch (Exception ex) { Fail(ex); return true; }
			if (r is IEnumerator e) b.StartCoroutine(e);
			return true;
		}
		// as Unity does, a script's exception is logged and the frame goes on; the host reads EngineHost.Errors
		internal static void Fail(Exception ex) { EngineHost.Errors.Add(ex.ToString()); Debug.LogError(ex); }
		internal static void Wake(MonoBehaviour m) { if (!m.awoken) { m.awoken = true; Call(m, "Awake"); } if (m.en && m.go.Live) Call(m, "OnEnable"); }
		internal static void WakeAll(IEnumerable<Component> cs) { foreach (var m in cs.OfType<MonoBehaviour>().ToArray()) if (!m.awoken && m.go.Live) Wake(m); }
		internal static void Changed(GameObject g, bool was) {
			if (was == g.Live) return;
			if (was) { foreach (var c in routines.Where(c => !c.owner.go.Live).ToArray()) c.Stop(); }
			else if (!building) foreach (var m in g.GetComponentsInChildren<MonoBehaviour>()) if (m.go.Live) Wake(m);
		}
		internal static void Each(string msg, Func<MonoBehaviour, bool> when, object arg = null) {
			foreach (var m in comps.OfType<MonoBehaviour>().ToArray()) if (m.en && !m.dead && m.go.Live && when(m)) Call(m, msg, arg);
		}

		// coroutines
		internal static Coroutine Run(MonoBehaviour owner, IEnumerator it) {
			var c = new Coroutine { owner = owner, it = it };
			if (!owner.go.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); c.done = true; return c; }
			routines.Add(c); Step(c);
			return c;
		}
		static void Step(Coroutine c) {
			c.ready = null; c.end = -1;
			while (true) {
				bool more;
				try { more = c.it.MoveNext(); } catch (Exception ex) { Fail(ex); more = false; }
				if (!more) { c.Stop(); if (c.waiter != null && !c.waiter.done && c.waiter.owner.go.Live) Step(c.waiter); return; }
				switch (c.it.Current) {
					case WaitForSeconds w: { double t = now + w.s - 1e-6; int f = frame; c.ready = () => frame > f && now >= t; return; }
					case WaitForEndOfFrame _: c.end = inFrame && !atEnd ? frame : frame + 1; return;
					case Coroutine k: if (k.done) continue; k.waiter = c; return;
					case CustomYieldInstruction y: if (!y.keepWaiting) continue; c.ready = () => !y.keepWaiting; return;
					case IEnumerator e: { var k = Run(c.owner, e); if (k.done) continue; k.waiter = c; return; }
					case AsyncOperation op: if (op.isDone) continue; c.ready = () => op.isDone; return;
					default: { int f = frame; c.ready = () => frame > f; return; }
				}
			}
		}
		static void Resume(Func<Coroutine, bool> due) {
			foreach (var c in routines.ToArray()) if (!c.done && due(c)) { if (c.owner.go.Live && !c.owner.dead) Step(c); else c.Stop(); }
		}

		// frame
		internal static void Frame(float dt) {
			inFrame = true; frame++;
			try {
				Reap();
				Time.unscaledDeltaTime = dt; Time.deltaTime = dt * Time.timeScale; now += Time.deltaTime; unscaledNow += dt;
				foreach (var op in ops.ToArray()) {
					// Progress climbs by a fixed 0.1 each frame and stops at 0.9, so how long a
					// load takes depends only on the frame count; in Unity progress follows the
					// real loading work. The scene is queued at 0.9 only while
					// allowSceneActivation is true.
					op.progress = Mathf.Min(0.9f, op.progress + 0.1f);
					if (op.progress >= 0.9f && op.allowSceneActivation) { ops.Remove(op); loadingOp = op; pending = op.scene; }
				}
				Each("Start", m => m.awoken && !m.started && (m.started = true));
				// Catch-up steps have no cap: a long dt runs as many FixedUpdate and body steps as
				// fit. For example, dt 0.1 with fixedDeltaTime 0.02 gives five steps. Unity limits
				// this with Time.maximumDeltaTime.
				for (fixedAcc += Time.deltaTime; fixedAcc >= Time.fixedDeltaTime - 1e-6; fixedAcc -= Time.fixedDeltaTime) {
					float d = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
					Each("FixedUpdate", m => m.started);
					foreach (var b in comps.OfType<Rigidbody2D>().ToArray()) if (!b.isKinematic && !b.dead && b.go.Live) b.Step(Time.fixedDeltaTime);
					Time.deltaTime = d;
				}
				Each("Update", m => m.started);
				Resume(c => c.ready != null && c.ready());
				DG.Tweening.TweenManager.Tick(Time.deltaTime, dt);
				atEnd = true;
				Resume(c => c.end >= 0 && c.end <= frame);
				atEnd = false;
				Reap();
			} finally { inFrame = atEnd = false; }
			if (pending >= 0) Load(pending);
		}

		// destroy
		static void Reap() {
			var due = doomed.Where(d => d.t <= now + 1e-6).ToArray();
			if (due.Length == 0) return;
			doomed.RemoveAll(d => d.t <= now + 1e-6);
			foreach (var (o, _) in due) Kill(o);
			comps.RemoveAll(c => c.dead);
			foreach (var c in routines.Where(c => c.owner.dead).ToArray()) c.Stop();
		}
		static void Kill(Object o) {
			if (o.dead) return;
			if (o is GameObject g) { if (g.transform.p == null) roots.Remove(g); else g.transform.p.kids.Remove(g.transform); g.transform.p = null; Mark(g); }
			else if (o is Component c) { if (!(c is Transform)) { c.dead = true; c.go.comps.Remove(c); } }
			else o.dead = true;
		}
		static void Mark(GameObject g) { g.dead = true; foreach (var c in g.comps) c.dead = true; foreach (var k in g.transform.kids) Mark(k.go); }

		// scenes
		internal static int Index(string name) { int i = scenes.FindIndex(s => s.name == name); return i >= 0 ? i : throw new ArgumentException("Scene '" + name + "' is not registered"); }
		/// <summary>
		/// Outside a frame and outside another load, the scene is built at once inside this call.
		/// Unity completes LoadScene only in the next frame. Inside a frame, the index goes to
		/// pending and loads after the frame, and a later request overwrites it.
		/// </summary>
		internal static void RequestLoad(int index) { if (index < 0 || index >= scenes.Count) throw new ArgumentException("No scene " + index); if (inFrame || loading) pending = index; else Load(index); }
		internal static void Load(int index) {
			pending = -1; loading = true;
			try {
				foreach (var g in roots.Where(g => !g.keep).ToArray()) Kill(g);
				comps.RemoveAll(c => c.dead);
				foreach (var c in routines.Where(c => c.owner.dead).ToArray()) c.Stop();
				doomed.RemoveAll(d => d.o.dead);
				var kept = new HashSet<Component>(comps); scene = index; building = true;
				try { scenes[index].build(); } finally { building = false; }
				WakeAll(comps);
				Reap();
				Each("OnLevelWasLoaded", m => kept.Contains(m), index); // to what was there before the load
				if (loadingOp != null) { loadingOp.isDone = true; loadingOp.progress = 1; loadingOp = null; }
			} finally { loading = false; }
			if (pending >= 0) Load(pending);
		}
		internal static AsyncOperation LoadAsync(int index) { var op = new AsyncOperation { scene = index }; ops.Add(op); return op; }

		// instantiate
		internal static Object Clone(Object o, Vector3? pos, Quaternion? rot) {
			var src = o as GameObject ?? ((Component)o).go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var g = Tree(src.transform, null, map);
			foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) { Fields(c, kv.Value, map); if (c is Behaviour b) ((Behaviour)kv.Value).en = b.en; }
			g.name = src.name + "(Clone)";
			g.transform.lp = pos ?? src.transform.position; g.transform.lr = rot ?? src.transform.rotation;
			if (g.Live && !building) WakeAll(g.GetComponentsInChildren<MonoBehaviour>());
			return (Object)map[o];
		}
		static GameObject Tree(Transform s, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(s.go.name) { tag = s.go.tag, layer = s.go.layer, self = s.go.self };
			if (s is RectTransform sr) { g.AddComponent<RectTransform>(); var r = (RectTransform)g.transform; r.sizeDelta = sr.sizeDelta; r.offsetMin = sr.offsetMin; r.offsetMax = sr.offsetMax; }
			var t = g.transform; t.lp = s.lp; t.ls = s.ls; t.lr = s.lr;
			map[s.go] = g; map[s] = t;
			if (parent != null) { roots.Remove(g); t.p = parent; parent.kids.Add(t); }
			foreach (var c in s.go.comps) if (!(c is Transform)) map[c] = g.Attach(c.GetType());
			foreach (var k in s.kids) Tree(k, t, map);
			return g;
		}
		static readonly Assembly Stubs = typeof(Object).Assembly;
		static void Fields(object s, object d, Dictionary<object, object> map) {
			for (var t = s.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				bool stub = t.Assembly == Stubs;
				foreach (var f in t.GetFields(Flags))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (stub || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Ser(f.FieldType)))
						f.SetValue(d, Copy(f.GetValue(s), map));
			}
		}
		static bool Ser(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray && Ser(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Ser(t.GetGenericArguments()[0]) || Plain(t);
		static bool Plain(Type t) => t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && (t.Assembly == Stubs || t.IsDefined(typeof(SerializableAttribute), false));
		static object Copy(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var m)) return m;
			var t = v.GetType();
			if (v is Object) return v;
			if (v is Array a) { var r = Array.CreateInstance(t.GetElementType(), a.Length); map[v] = r; for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i); return r; }
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { var l = (IList)Activator.CreateInstance(t); map[v] = l; foreach (var x in (IList)v) l.Add(Copy(x, map)); return l; }
			if (!Plain(t)) return v;
			var o = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = o; Fields(v, o, map);
			return o;
		}
	}
}
