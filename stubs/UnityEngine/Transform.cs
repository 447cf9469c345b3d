// Stand-in for Unity: the Transform hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Scale is applied before rotation, so under a rotated parent with uneven scale this
		/// differs from Unity, which uses the whole matrix chain.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == parentValue) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject, !wasActive);
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A path of child names separated by '/'.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		// This transform and every descendant, depth first.
		internal IEnumerable<Transform> Subtree(bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform t in c.Subtree(includeInactive))
					yield return t;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) { Turn(Quaternion.Euler(eulerAngles), relativeTo); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }

		void Turn(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
