// Stands in for DOTween (DG.Tweening): a small tween engine written for this project from the game's calls, driven by the engine's frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T x);
	public delegate void TweenCallback();
	public enum Ease { Linear, OutQuad, InCubic, InBack, OutBack }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { FastBeyond360 }

	public class Tween {
		internal object target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool relative, from, unscaled, started, done, killed;
		internal Action begin;
		internal Action<float> apply;
		internal TweenCallback onComplete;

		public void Kill() { killed = true; }
		public CustomYieldInstruction WaitForCompletion() => new Waiter { t = this };
		class Waiter : CustomYieldInstruction { internal Tween t; public override bool keepWaiting => !t.done && !t.killed; }

		// Runs dt seconds; returns the time left over once the tween completes, else -1.
		internal float Run(float dt) {
			if (target is UnityEngine.Object o && o == null) killed = true;
			float r = killed ? -1 : Step(dt);
			if (r < 0 || killed) return -1;
			done = true;
			try { onComplete?.Invoke(); } catch (Exception x) { World.Fail(x); }
			return r;
		}

		internal virtual float Step(float dt) {
			if (!started) { started = true; begin?.Invoke(); }
			elapsed += dt;
			bool end = loops >= 0 && elapsed >= duration * loops;
			int n = end ? loops - 1 : (int)(elapsed / duration);
			float p = end ? 1 : elapsed / duration - n;
			if (loopType == LoopType.Yoyo && n % 2 == 1) p = 1 - p;
			apply?.Invoke(ease switch {
				Ease.Linear => p,
				Ease.InCubic => p * p * p,
				Ease.InBack => p * p * (2.70158f * p - 1.70158f),
				Ease.OutBack => (p - 1) * (p - 1) * (2.70158f * (p - 1) + 1.70158f) + 1,
				_ => p * (2 - p)
			});
			return end ? elapsed - duration * loops : -1;
		}
	}

	public class Tweener : Tween {}

	public class Sequence : Tween {
		List<Tween> items = new List<Tween>();
		int i;

		public Sequence Append(Tween t) { TweenManager.live.Remove(t); items.Add(t); return this; }
		public Sequence AppendInterval(float d) => Append(new Tween { duration = d });
		public Sequence AppendCallback(TweenCallback c) => Append(new Tween { onComplete = c });

		internal override float Step(float dt) {
			for (; i < items.Count && !killed; i++)
				if ((dt = items[i].Run(dt)) < 0) { killed |= items[i].killed; return -1; }
			return dt;
		}
	}

	public static class DOTween {
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => ShortcutExtensions.F(null, getter, setter, endValue, duration);
		public static Sequence Sequence() => TweenManager.Add(new Sequence());
	}

	internal static class TweenManager {
		internal static List<Tween> live = new List<Tween>();

		internal static T Add<T>(T t) where T : Tween { live.Add(t); return t; }

		internal static void Tick(float scaledDelta, float unscaledDelta) {
			foreach (var t in live.ToArray()) if (!t.killed && !t.done) t.Run(t.unscaled ? unscaledDelta : scaledDelta);
			live.RemoveAll(t => t.killed || t.done);
		}

		internal static void Clear() { live.Clear(); }
	}

	public static class ShortcutExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T SetUpdate<T>(this T t, bool independentOfTimeScale) where T : Tween { t.unscaled = independentOfTimeScale; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		/// <summary>
		/// This stub applies From only when the tween first runs, at the next tick; DOTween sends
		/// the target to the from value as soon as From is called.
		/// </summary>
		public static T From<T>(this T t) where T : Tweener { t.from = true; return t; }

		// Start and end are read when the tween starts; relative adds the end to the start, From swaps them.
		static Tweener Make<V>(object target, DOGetter<V> get, DOSetter<V> set, V end, float d, Func<V, V, V> add, Func<V, V, float, V> lerp) {
			var t = new Tweener { target = target, duration = d };
			V s = default, e = default;
			t.begin = () => { s = get(); e = t.relative ? add(s, end) : end; if (t.from) (s, e) = (e, s); };
			t.apply = p => set(lerp(s, e, p));
			return TweenManager.Add(t);
		}

		internal static Tweener F(object o, DOGetter<float> g, DOSetter<float> s, float e, float d) => Make(o, g, s, e, d, (a, b) => a + b, (a, b, p) => a + (b - a) * p);
		static Tweener V(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 e, float d) => Make(o, g, s, e, d, (a, b) => a + b, (a, b, p) => a + (b - a) * p);

		// Punch: swings vibrato half-waves around the start, fading to it; the swings back are scaled by elasticity.
		static Tweener Punch(Transform t, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 punch, float d, int vibrato, float elasticity) =>
			Make(t, g, s, punch, d, null, (a, v, p) => { float w = MathF.Sin(MathF.PI * vibrato * p) * (1 - p); return a + v * (w < 0 ? w * elasticity : w); }).SetEase(Ease.Linear);

		// Shake: vibrato jumps in the xy plane, each turned about half a turn from the last (give or take randomness degrees), fading to the start.
		static Tweener Shake(object target, Transform t, float d, float strength, int vibrato, float randomness) {
			int k = -1; float angle = UnityEngine.Random.Range(0f, 360f); Vector3 off = Vector3.zero;
			return Make(target, () => t.localPosition, v => t.localPosition = v, Vector3.zero, d, null, (a, v, p) => {
				if (p >= 1) return a;
				if ((int)(p * vibrato) != k) {
					k = (int)(p * vibrato); angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
					off = new Vector3(MathF.Cos(angle * MathF.PI / 180), MathF.Sin(angle * MathF.PI / 180), 0) * strength * (1 - p);
				}
				return a + off;
			}).SetEase(Ease.Linear);
		}

		public static Tweener DOMove(this Transform t, Vector3 end, float d) => V(t, () => t.position, v => t.position = v, end, d);
		public static Tweener DOMoveX(this Transform t, float end, float d) => F(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, end, d);
		public static Tweener DOMoveY(this Transform t, float end, float d) => F(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, end, d);
		public static Tweener DOScale(this Transform t, Vector3 end, float d) => V(t, () => t.localScale, v => t.localScale = v, end, d);
		public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
		public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode) => V(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), end, d);
		public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float d, int vibrato, float elasticity) => Punch(t, () => t.localPosition, v => t.localPosition = v, punch, d, vibrato, elasticity);
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato, float elasticity) => Punch(t, () => t.localScale, v => t.localScale = v, punch, d, vibrato, elasticity);
		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float d, int vibrato, float elasticity) => Punch(t, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v), punch, d, vibrato, elasticity);
		/// <summary>
		/// The snapping argument is ignored here; in DOTween true rounds the shaken values to whole
		/// numbers.
		/// </summary>
		public static Tweener DOShakePosition(this Transform t, float d, float strength, int vibrato, float randomness, bool snapping) => Shake(t, t, d, strength, vibrato, randomness);
		public static Tweener DOShakePosition(this Camera c, float d, float strength, int vibrato, float randomness) => Shake(c, c.transform, d, strength, vibrato, randomness);
		public static Tweener DOFade(this SpriteRenderer r, float end, float d) => F(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, end, d);
		public static Tweener DOFade(this Graphic g, float end, float d) => F(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, d);
		public static Tweener DOFade(this CanvasGroup g, float end, float d) => F(g, () => g.alpha, a => g.alpha = a, end, d);

		// Text: the end text is written over the start text from the left, the rest of the start text shrinking away.
		public static Tweener DOText(this Text t, string end, float d) => Make(t, () => t.text, s => t.text = s, end, d, null, (a, b, p) => {
			int n = (int)MathF.Round(b.Length * p), r = a.Length - n;
			return b.Substring(0, n) + (r > 0 ? a.Substring(n, (int)MathF.Round(r * (1 - p))) : "");
		});

		public static void DOKill(this Component c) { foreach (var t in TweenManager.live) if (t.target == (object)c) t.Kill(); }
	}
}
