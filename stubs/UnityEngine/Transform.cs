// Stand-in for Unity's Transform: local position/rotation/scale stored, world pose derived through
// the parent chain, SetParent keeping the world pose, forward/up/right, Rotate, Translate, LookAt.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, rotation and scale per transform and derives world position, rotation
    /// and scale by walking up the parent chain.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component
    {
        internal Vector3 _lp;
        internal Quaternion _lr = Quaternion.identity;
        internal Vector3 _ls = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => _lp; set => _lp = value; }
        public Quaternion localRotation { get => _lr; set => _lr = value; }
        public Vector3 localScale { get => _ls; set => _ls = value; }

        public Transform parent { get => _parent; set => SetParent(value); }

        /// <summary>
        /// Internal in this stub, while Unity's Transform.root is public.
        /// </summary>
        internal Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t._parent, null)) t = t._parent;
                return t;
            }
        }

        public Vector3 position
        {
            get => ReferenceEquals(_parent, null) ? _lp : _parent.TransformPoint(_lp);
            set => _lp = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => ReferenceEquals(_parent, null) ? _lr : _parent.rotation * _lr;
            set => _lr = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = _ls;
                for (Transform p = _parent; !ReferenceEquals(p, null); p = p._parent) s = Vector3.Scale(p._ls, s);
                return s;
            }
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _lp + _lr * Vector3.Scale(_ls, point);
            return ReferenceEquals(_parent, null) ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = ReferenceEquals(_parent, null) ? point : _parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(_lr) * (p - _lp);
            return new Vector3(Div(p.x, _ls.x), Div(p.y, _ls.y), Div(p.z, _ls.z));
        }

        static float Div(float a, float b) => b > 1e-12f || b < -1e-12f ? a / b : 0f;

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>worldPositionStays keeps the world position, rotation and (uniform) scale.</summary>
        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            if (!ReferenceEquals(parent, null) && parent._destroyed) parent = null;
            if (ReferenceEquals(parent, _parent)) return;
            for (Transform p = parent; !ReferenceEquals(p, null); p = p._parent)
                if (ReferenceEquals(p, this)) { Debug.LogError("SetParent: a transform can't be its own ancestor."); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool keepAlive = root._go._dontDestroy;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (ReferenceEquals(parent, null)) _go._dontDestroy = keepAlive;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
                _ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineLoop.Sync(_go);
        }

        /// <summary>Local axes (Space.Self).</summary>
        public void Rotate(Vector3 eulers) => _lr = _lr * Quaternion.Euler(eulers);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        /// <summary>Moves along the local axes by rotation only; scale does not stretch the step.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Space.World moves by the vector as it is.</summary>
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }
    }
}
