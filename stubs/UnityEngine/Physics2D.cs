// Plain stand-in for the Unity engine's 2D physics (bodies move by velocity and gravity, box bounds, raycasts; contacts come from the host), written for this project.
using System;
namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1, mass = 1, angularVelocity;
		public bool isKinematic;
		public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
		public void MoveRotation(float angle) => rotation = angle;
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
		public void AddTorque(float torque) => angularVelocity += torque / mass * Time.fixedDeltaTime * Mathf.Rad2Deg;
		/// <summary>
		/// The body moves by velocity and gravity alone, with no collision response or drag, unlike
		/// Unity's physics solver.
		/// </summary>
		internal void Step(float dt) {
			velocity += Physics2D.gravity * gravityScale * dt;
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0) rotation += angularVelocity * dt;
		}
	}
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 Size => Vector2.zero;
		public Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(offset, s), new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y))); } }
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 Size => size;
	}
	public class PolygonCollider2D : Collider2D {}
	public class PlatformEffector2D : Behaviour {}
	public class Collision2D {
		public Collider2D collider;
		public GameObject gameObject;
		public Transform transform;
		public Rigidbody2D rigidbody;
	}
	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform => collider ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}
	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -5) {
			var hit = new RaycastHit2D();
			Vector2 d = direction / direction.magnitude;
			float best = float.MaxValue;
			foreach (var c in World.comps) {
				// Only BoxCollider2D shapes are tested; Unity's raycast also hits polygon and
				// other collider types.
				if (!(c is BoxCollider2D b) || !b.en || b.dead || !b.go.Live || (layerMask & 1 << b.go.layer) == 0) continue;
				var bs = b.bounds; float lo = 0, hi = distance;
				for (int i = 0; i < 2; i++) {
					float o = i == 0 ? origin.x : origin.y, v = i == 0 ? d.x : d.y, mn = i == 0 ? bs.min.x : bs.min.y, mx = i == 0 ? bs.max.x : bs.max.y;
					if (Math.Abs(v) < 1e-9f) { if (o < mn || o > mx) hi = -1; continue; }
					float t1 = (mn - o) / v, t2 = (mx - o) / v;
					lo = Math.Max(lo, Math.Min(t1, t2)); hi = Math.Min(hi, Math.Max(t1, t2));
				}
				if (lo <= hi && lo < best) { best = lo; hit = new RaycastHit2D { collider = b, point = origin + d * lo, distance = lo }; }
			}
			return hit;
		}
	}
}
