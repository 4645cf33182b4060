// The host's share of Unity's 2D physics (the stand-in reports no contacts): bodies land on the jump layer's platforms from above,
// the cube touches the behaviours whose colliders it overlaps; each start and end goes through EngineHost.Contact/EndContact.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PenguinRun.Example {
	public static class Contacts {
		/// <summary>
		/// Bottom edge of each non-kinematic body's solid box, taken before the frame's step, so
		/// Land can tell a body that was above a platform from one that came up through it.
		/// </summary>
		static readonly Dictionary<Rigidbody2D, float> bottoms = new Dictionary<Rigidbody2D, float>();
		/// <summary>
		/// Platform each body last landed on, null when none; Land fires contact events only when
		/// this changes.
		/// </summary>
		static readonly Dictionary<Rigidbody2D, GameObject> standing = new Dictionary<Rigidbody2D, GameObject>();
		/// <summary>
		/// Objects the cube overlapped at the last Touch; only newly overlapped ones get Contact
		/// and only dropped ones get EndContact.
		/// </summary>
		static HashSet<GameObject> touching = new HashSet<GameObject>();
		/// <summary>
		/// Cube that touching was gathered for; a different cube starts from an empty set.
		/// </summary>
		static CCube toucher;

		public static void Clear() { bottoms.Clear(); standing.Clear(); touching.Clear(); pushing.Clear(); toucher = null; }

		// One frame of 1/60 s with contacts.
		public static void Frame() {
			bottoms.Clear();
			// Bottoms must be read before RunFrames moves the bodies, since Land compares them
			// with where the platforms are after the step.
			foreach (var b in Object.FindObjectsOfType<Rigidbody2D>()) { var box = Solid(b); if (box && !b.isKinematic) bottoms[b] = box.bounds.min.y; }
			EngineHost.RunFrames(1);
			// Walls runs before Land, so a body is pushed out sideways before its landing is
			// judged.
			Walls();
			Land();
			Touch();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>
		/// Only an enabled, non-trigger box counts as solid; otherwise null, which callers treat as
		/// no body.
		/// </summary>
		static BoxCollider2D Solid(Component c) { var b = c.GetComponent<BoxCollider2D>(); return b && b.enabled && !b.isTrigger ? b : null; }
		/// <summary>
		/// Nonzero only when the object's layer bit is the jump layer's bit.
		/// </summary>
		static bool Platform(GameObject g) { return (1 << g.layer & 1 << Scenes.JumpLayer) != 0; }
		/// <summary>
		/// Triggers are kept here; Land filters them out, while Walls and Touch do not.
		/// </summary>
		static BoxCollider2D[] Colliders() { return Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray(); }

		/// <summary>
		/// (body, wall) pairs that overlapped at the last Walls pass; a pair fires Contact only on
		/// the pass it first appears, and no EndContact is sent when it goes.
		/// </summary>
		static HashSet<(Rigidbody2D, GameObject)> pushing = new HashSet<(Rigidbody2D, GameObject)>();
		static void Walls() {
			var walls = Colliders().Where(c => c.gameObject.layer == Scenes.WallLayer).ToArray();
			var now = new HashSet<(Rigidbody2D, GameObject)>();
			foreach (var b in bottoms.Keys) {
				var box = b ? Solid(b) : null;
				if (!box || b.isKinematic) continue;
				foreach (var w in walls) {
					Bounds a = box.bounds, c = w.bounds;
					// Strict tests: boxes that only share an edge don't overlap, so a body left
					// flush against a wall is not pushed again.
					if (a.max.x <= c.min.x || a.min.x >= c.max.x || a.max.y <= c.min.y || a.min.y >= c.max.y) continue;
					Vector3 p = b.transform.position;
					// Moves the body out on the side away from the wall's centre: body x 1..2
					// against wall x 1.5..3 (centre 2.25 > 1.5) shifts by 1.5 - 2 = -0.5, leaving
					// it at 0.5..1.5.
					p.x += c.center.x > a.center.x ? c.min.x - a.max.x : c.max.x - a.min.x;
					b.transform.position = p;
					b.velocity = new Vector2(0, b.velocity.y);
					// now.Add is false for a second collider on the same wall object, so each pair
					// fires at most once per pass.
					if (now.Add((b, w.gameObject)) && !pushing.Contains((b, w.gameObject))) EngineHost.Contact(b.gameObject, w.gameObject);
				}
			}
			pushing = now;
		}

		static void Land() {
			var cols = Colliders().Where(c => !c.isTrigger && Platform(c.gameObject)).ToArray();
			foreach (var kv in bottoms) {
				var b = kv.Key;
				var box = b ? Solid(b) : null;
				if (!box || b.isKinematic || !b.gameObject.activeInHierarchy) continue;
				Bounds bb = box.bounds;
				GameObject on = null;
				float top = float.MinValue;
				// Rising bodies are never caught, so they pass up through platforms, and on stays
				// null, which ends any standing contact.
				if (b.velocity.y <= 0) foreach (var c in cols) {
					Bounds cb = c.bounds;
					// Lands when the bottom was at most 0.05 below the top before the step and is
					// at or below it now, the highest such top winning: top 2, bottom 2.03 then
					// 1.9 lands and is lifted by 0.1; a bottom already at 1.9 before the step does
					// not.
					if (c.gameObject != b.gameObject && bb.max.x > cb.min.x && bb.min.x < cb.max.x && kv.Value >= cb.max.y - 0.05f && bb.min.y <= cb.max.y && cb.max.y > top) {
						top = cb.max.y; on = c.gameObject;
					}
				}
				if (on) {
					Vector3 p = b.transform.position;
					p.y += top - bb.min.y;
					b.transform.position = p;
					b.velocity = new Vector2(b.velocity.x, 0);
				}
				GameObject was;
				standing.TryGetValue(b, out was);
				// Only a change fires: moving from one platform to another sends EndContact for
				// the old one before Contact for the new one.
				if (was != on) {
					standing[b] = on;
					if (was) EngineHost.EndContact(b.gameObject, was);
					if (on) EngineHost.Contact(b.gameObject, on);
				}
			}
		}

		static void Touch() {
			var gc = CGameController.Instance();
			var cube = gc ? gc.cube : null;
			// A new cube drops the old touches without sending EndContact.
			if (cube != toucher) { touching.Clear(); toucher = cube; }
			// With no active cube nothing is sent and touching is kept for later.
			if (!cube || !cube.gameObject.activeInHierarchy) return;
			Bounds a = cube.GetComponent<BoxCollider2D>().bounds;
			var now = new HashSet<GameObject>();
			foreach (var c in Colliders()) {
				var g = c.gameObject;
				Bounds b = c.bounds;
				// Skips the cube itself, platforms, objects without any MonoBehaviour and boxes
				// that don't overlap, sharing an edge not counting.
				if (g == cube.gameObject || Platform(g) || !g.GetComponent<MonoBehaviour>() || a.min.x >= b.max.x || a.max.x <= b.min.x || a.min.y >= b.max.y || a.max.y <= b.min.y) continue;
				now.Add(g);
				if (!touching.Contains(g)) EngineHost.Contact(cube.gameObject, g);
			}
			// Objects destroyed since the last pass get no EndContact.
			foreach (var g in touching) if (g && !now.Contains(g)) EngineHost.EndContact(cube.gameObject, g);
			touching = now;
		}
	}
}
