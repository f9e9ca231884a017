// Stand-in for the game engine's Transform: local/world position, rotation and scale, parent and children.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal List<Transform> Children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal override Component CloneFor(GameObject owner)
		{
			var copy = (Transform)base.CloneFor(owner);
			copy.Children = new List<Transform>();
			copy._parent = null;
			return copy;
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return Children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return Children.ToList().GetEnumerator();
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, _parent)) return;
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			var wasActive = gameObject.activeInHierarchy;
			var before = wasActive ? gameObject.Behaviours(true).Where(b => b.isActiveAndEnabled).ToList() : null;
			if (_parent != null) _parent.Children.Remove(this);
			_parent = newParent;
			if (newParent != null) newParent.Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			var nowActive = gameObject.activeInHierarchy;
			if (!wasActive && nowActive)
				foreach (var b in gameObject.Behaviours(true).ToList()) PlayerLoop.Activate(b);
			else if (wasActive && !nowActive)
				foreach (var b in before) PlayerLoop.Deactivate(b);
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation, while Unity's lossyScale is
		/// derived from the whole rotated and scaled parent chain.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		/// <summary>
		/// Scales the point by lossyScale before a single rotation, so under a rotated, unevenly
		/// scaled parent the result differs from Unity, which applies each level's scale and
		/// rotation in turn.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var local = Quaternion.Inverse(rotation) * (point - position);
			var s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}

		/// <summary>
		/// Finds a descendant by a name or a path of names separated by '/'.
		/// </summary>
		public Transform Find(string path)
		{
			var current = this;
			foreach (var part in path.Split('/'))
			{
				current = current.Children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public bool IsChildOf(Transform other)
		{
			for (var t = this; t != null; t = t._parent)
				if (t == other) return true;
			return false;
		}
	}
}
