// Stand-in for the Unity engine (UnityEngine): Transform hierarchy and poses, RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		public Vector3 localPosition
		{
			get { return lp; }
			set { lp = value; }
		}

		public Quaternion localRotation
		{
			get { return lr; }
			set { lr = value; }
		}

		public Vector3 localScale
		{
			get { return ls; }
			set { ls = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies parent and local scales per axis and ignores rotation, while Unity derives
		/// lossyScale from the whole world matrix, so the two differ under a rotated, non-uniformly
		/// scaled parent.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentT == null ? this : parentT.root; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Path of names over direct children (active or not), e.g. "Menu/Sheet".
		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				cur = cur.children.Find(c => c.gameObject.name == part);
				if (cur == null)
				{
					return null;
				}
			}
			return cur;
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT))
			{
				return;
			}
			for (Transform t = p; t != null; t = t.parentT)
			{
				if (ReferenceEquals(t, this))
				{
					return;
				}
			}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			Attach(p);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			}
			Engine.RefreshTree(gameObject);
		}

		internal void Attach(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}

		internal void CopyPose(Transform from)
		{
			lp = from.lp;
			lr = from.lr;
			ls = from.ls;
		}

		public void SetSiblingIndex(int index)
		{
			// A transform with no parent is left where it is here, while Unity's SetSiblingIndex
			// also reorders root objects within their scene.
			if (parentT != null)
			{
				parentT.children.Remove(this);
				parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(d, worldUp);
			}
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Rotate(Vector3 eulers)
		{
			lr = lr * Quaternion.Euler(eulers);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lr * Vector3.Scale(ls, p) + lp;
			return parentT == null ? q : parentT.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}

	/// <summary>
	/// In this stub it adds nothing to Transform, unlike Unity's RectTransform, which has anchors,
	/// pivot, size and anchored position.
	/// </summary>
	public class RectTransform : Transform
	{
	}
}
