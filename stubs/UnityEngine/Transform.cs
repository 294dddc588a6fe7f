// Stand-in for Unity's engine API (Transform): a plain replacement written for this project, not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Local position, rotation and scale under a parent; world values go through the parent chain.
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        /// <summary>
        /// This property is write-only in this stub, while Unity's localRotation also has a getter.
        /// </summary>
        public Quaternion localRotation
        {
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return p == null ? lp : p.TransformPoint(lp); }
            set { lp = p == null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return p == null ? lr : p.rotation * lr; }
            set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        // Keeps the world position, rotation and (roughly) scale.
        public Transform parent
        {
            get { return p; }
            set
            {
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                Link(value);
                position = wp;
                rotation = wr;
                ls = p == null ? ws : Divide(ws, p.lossyScale);
            }
        }

        public int childCount
        {
            get { return kids.Count; }
        }

        public int GetChildCount()
        {
            return kids.Count;
        }

        public Transform GetChild(int index)
        {
            return kids[index];
        }

        // Direct children only.
        public Transform Find(string name)
        {
            // A name containing "/" is matched as a plain name here, unlike Unity, which follows
            // it as a path.
            return kids.FirstOrDefault(k => k.name == name);
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // Unity 3.x form: the axis passes through the object's own position; the angle is in radians.
        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            v = lp + lr * Vector3.Scale(ls, v);
            return p == null ? v : p.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p != null)
            {
                v = p.InverseTransformPoint(v);
            }
            return Divide(Quaternion.Inverse(lr) * (v - lp), ls);
        }

        internal Vector3 InverseTransformVector(Vector3 v)
        {
            if (p != null)
            {
                v = p.InverseTransformVector(v);
            }
            return Divide(Quaternion.Inverse(lr) * v, ls);
        }

        internal void Link(Transform np)
        {
            if (p != null)
            {
                p.kids.Remove(this);
            }
            p = np;
            if (np != null)
            {
                np.kids.Add(this);
            }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }

        // Enumerates a snapshot, so children may be destroyed or moved meanwhile.
        public IEnumerator GetEnumerator()
        {
            return kids.ToArray().GetEnumerator();
        }
    }
}
