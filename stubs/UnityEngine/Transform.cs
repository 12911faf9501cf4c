// Stand-in for the Unity engine (UnityEngine): Transform, the object tree with local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 _lp, _ls = Vector3.one;
		internal Quaternion _lr = Quaternion.identity;
		internal Transform _parent;
		internal List<Transform> _kids = new List<Transform>();
		public Transform parent { get => _parent; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			_parent?._kids.Remove(this);
			_parent = p;
			p?._kids.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p is null ? Vector3.one : p.lossyScale;
				_ls = new Vector3(ws.x / s.x, ws.y / s.y, ws.z / s.z);
			}
			Host.Sync(_gameObject, true);
		}
		public Vector3 localPosition { get => _lp; set => _lp = value; }
		public Quaternion localRotation { get => _lr; set => _lr = value; }
		public Vector3 localScale { get => _ls; set => _ls = value; }
		public Matrix4x4 localToWorldMatrix => _parent is null ? Matrix4x4.TRS(_lp, _lr, _ls) : _parent.localToWorldMatrix * Matrix4x4.TRS(_lp, _lr, _ls);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 position
		{
			get => _parent is null ? _lp : _parent.TransformPoint(_lp);
			set => _lp = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent is null ? _lr : _parent.rotation * _lr;
			set => _lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent is null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Transform root => _parent is null ? this : _parent.root;
		public int childCount => _kids.Count;
		public Transform GetChild(int i) => _kids[i];
		public IEnumerator GetEnumerator() => _kids.ToArray().GetEnumerator();
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string s in n.Split('/'))
				if ((t = t._kids.Find(k => !k._dead && k.name == s)) is null) return null;
			return t;
		}
		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
		public void LookAt(Transform t) => LookAt(t.position, Vector3.up);
		public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
		public void LookAt(Vector3 p, Vector3 up) { if (p != position) rotation = Quaternion.LookRotation(p - position, up); }
	}
}
