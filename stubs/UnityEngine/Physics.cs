// Stand-in for Unity's physics parts, not simulated: bodies, colliders, joints, contacts and Physics2D.Raycast.
using System;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		[NonSerialized] public Vector2 velocity;
		[NonSerialized] public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;

		/// <summary>
		/// Velocity changes at once, by force / mass × fixedDeltaTime; Unity applies the force
		/// during the next physics step instead.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
		/// <summary>
		/// The position is ignored, so no torque results; Unity also adds torque when the point is
		/// off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		// The box, around the object's position, that hit tests use.
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public Vector3 center;
	}

	public struct JointAngleLimits2D
	{
		public float min, max;
	}

	public class HingeJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool useLimits;
		public JointAngleLimits2D limits;
	}

	// A contact, made by the host and passed with SendMessage("OnCollisionEnter2D", ...).
	public class Collision2D
	{
		GameObject other;
		public Rigidbody2D rigidbody { get; set; }
		public Vector2 relativeVelocity { get; set; }
		// The object hit: as set, or else the body's.
		public GameObject gameObject
		{
			get { return (object)other != null ? other : rigidbody != null ? rigidbody.gameObject : null; }
			set { other = value; }
		}
	}

	public class Collision { }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		// A zero direction finds the collider under the origin; otherwise the first box the ray meets.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestDistance = float.MaxValue;
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>())
				{
					if (!c.enabled) continue;
					Vector3 scale = go.transform.lossyScale, centre = go.transform.position;
					// The box stays axis-aligned whatever the object's rotation, unlike Unity's
					// box colliders, which turn with the object.
					Vector2 half = new Vector2(Math.Abs(c.size.x * scale.x), Math.Abs(c.size.y * scale.y)) * 0.5f;
					float enter = 0f, exit = float.MaxValue;
					if (!Slab(origin.x, direction.x, centre.x - half.x, centre.x + half.x, ref enter, ref exit)
						|| !Slab(origin.y, direction.y, centre.y - half.y, centre.y + half.y, ref enter, ref exit)) continue;
					if (direction == Vector2.zero) enter = 0f;
					if (enter < bestDistance)
					{
						bestDistance = enter;
						best = new RaycastHit2D { collider = c, point = origin + direction.normalized * enter };
					}
				}
			}
			return best;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (direction == 0f) return origin >= min && origin <= max;
			float t0 = (min - origin) / direction, t1 = (max - origin) / direction;
			enter = Math.Max(enter, Math.Min(t0, t1));
			exit = Math.Min(exit, Math.Max(t0, t1));
			return enter <= exit;
		}
	}
}
