// Stand-in for the game engine's 3D physics: bounds, colliders, the character controller and the overlap and ray queries over the scene's colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned box.
	/// </summary>
	public struct Bounds
	{
		private readonly Vector3 _center;
		private readonly Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		private Vector3 min
		{
			get { return _center - _extents; }
		}

		private Vector3 max
		{
			get { return _center + _extents; }
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		/// <summary>
		/// Squared distance from the point to the box; zero inside it.
		/// </summary>
		internal float SqrDistance(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			var d = new Vector3(Gap(point.x, lo.x, hi.x), Gap(point.y, lo.y, hi.y), Gap(point.z, lo.z, hi.z));
			return d.sqrMagnitude;
		}

		private static float Gap(float v, float lo, float hi)
		{
			return v < lo ? lo - v : v > hi ? v - hi : 0f;
		}

		/// <summary>
		/// Where a ray (unit direction) enters the box: the distance along it, or false when it
		/// misses.
		/// </summary>
		internal bool IntersectRay(Vector3 origin, Vector3 direction, out float distance)
		{
			float near = 0f, far = float.PositiveInfinity;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			distance = 0f;
			for (var i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-08f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				var t1 = (lo[i] - o[i]) / d[i];
				var t2 = (hi[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far) return false;
			}
			distance = near;
			return true;
		}

		/// <summary>
		/// The world box around a box given in the transform's local space.
		/// </summary>
		internal static Bounds Around(Transform transform, Vector3 localCenter, Vector3 localSize)
		{
			var half = localSize * 0.5f;
			Vector3 lo = Vector3.one * float.PositiveInfinity, hi = Vector3.one * float.NegativeInfinity;
			for (var i = 0; i < 8; i++)
			{
				var corner = localCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				var p = transform.TransformPoint(corner);
				lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
				hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	/// <summary>
	/// A shape that the physics queries find while it is enabled and its object is active. Every
	/// shape is queried by its world bounds.
	/// </summary>
	public abstract class Collider : Component
	{
		public bool enabled = true;

		internal abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds bounds
		{
			get { return Bounds.Around(transform, center, size); }
		}
	}

	/// <summary>
	/// An upright capsule that moves its object; Move goes through other colliders.
	/// </summary>
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		internal override Bounds bounds
		{
			get { return Bounds.Around(transform, center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		}

		public void Move(Vector3 motion)
		{
			transform.position += motion;
		}
	}

	public struct RaycastHit
	{
		internal Collider collider;
		public Vector3 point { get; internal set; }

		/// <summary>
		/// The hit collider's transform; null when nothing was hit.
		/// </summary>
		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	/// <summary>
	/// Queries over the enabled colliders of the active objects whose layer is in the layer mask
	/// (bit n for layer n).
	/// </summary>
	public static class Physics
	{
		/// <summary>
		/// Every layer but 2, the engine's "Ignore Raycast".
		/// </summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>
		/// The colliders whose bounds come within radius of position.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		/// <summary>
		/// The nearest collider the ray enters within maxDistance. As in the engine, a collider
		/// that holds the origin is not hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			var dir = direction.normalized;
			var best = float.PositiveInfinity;
			foreach (var c in Colliders(layerMask))
			{
				var b = c.bounds;
				float distance;
				if (b.Contains(origin) || !b.IntersectRay(origin, dir, out distance) || distance > maxDistance || distance >= best) continue;
				best = distance;
				hitInfo = new RaycastHit { collider = c, point = origin + dir * distance };
			}
			return hitInfo.collider != null;
		}

		private static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}
	}
}
