// Stand-in for the Unity engine (UnityEngine): Transform, the object tree with local and world placement.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's eulerAngles can also be set; in this stub the property only has a getter.
	/// </summary>
	public class Transform : Component
	{
		internal Vector3 _localPosition;
		internal Vector3 _localScale = Vector3.one;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Transform _parent;
		internal List<Transform> _kids = new List<Transform>();

		public Transform parent
		{
			get
			{
				return _parent;
			}
			set
			{
				if (ReferenceEquals(value, _parent))
					return;
				Vector3 worldPosition = position;
				Vector3 worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				if (!ReferenceEquals(_parent, null))
					_parent._kids.Remove(this);
				_parent = value;
				if (!ReferenceEquals(value, null))
					value._kids.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = ReferenceEquals(value, null) ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
				Host.Sync(_gameObject, true);
			}
		}

		public Vector3 localPosition
		{
			get
			{
				return _localPosition;
			}
			set
			{
				_localPosition = value;
			}
		}

		public Quaternion localRotation
		{
			get
			{
				return _localRotation;
			}
			set
			{
				_localRotation = value;
			}
		}

		public Vector3 localScale
		{
			get
			{
				return _localScale;
			}
			set
			{
				_localScale = value;
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return ReferenceEquals(_parent, null) ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				return localToWorldMatrix.inverse;
			}
		}

		public Vector3 position
		{
			get
			{
				return ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition);
			}
			set
			{
				_localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value);
			}
		}

		public Quaternion rotation
		{
			get
			{
				return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation;
			}
			set
			{
				_localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value;
			}
		}

		public Vector3 eulerAngles
		{
			get
			{
				return rotation.eulerAngles;
			}
		}

		/// <summary>
		/// This stub multiplies the local scales component by component and ignores rotation.
		/// Unity's lossyScale is read from the world matrix, so the two differ under a rotated
		/// parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
			}
		}

		public Vector3 forward
		{
			get
			{
				return rotation * Vector3.forward;
			}
		}

		public Vector3 right
		{
			get
			{
				return rotation * Vector3.right;
			}
		}

		public Transform root
		{
			get
			{
				return ReferenceEquals(_parent, null) ? this : _parent.root;
			}
		}

		public Transform Find(string pPath)
		{
			Transform found = this;
			foreach (string part in pPath.Split('/'))
			{
				found = found._kids.Find(kid => !kid._dead && kid.name == part);
				if (ReferenceEquals(found, null))
					return null;
			}
			return found;
		}

		public Vector3 TransformPoint(Vector3 pPoint)
		{
			return localToWorldMatrix.MultiplyPoint3x4(pPoint);
		}

		public Vector3 InverseTransformPoint(Vector3 pPoint)
		{
			return worldToLocalMatrix.MultiplyPoint3x4(pPoint);
		}

		public void LookAt(Transform pTarget)
		{
			Vector3 target = pTarget.position;
			if (target != position)
				rotation = Quaternion.LookRotation(target - position, Vector3.up);
		}
	}
}
