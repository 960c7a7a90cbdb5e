// Stand-in for Unity (UnityEngine): not the real engine. Transform (the parent/child tree, local and world space) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPositionField; set => localPositionField = value; }
        public Quaternion localRotation { get => localRotationField; set => localRotationField = value; }
        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }
        /// <summary>
        /// Write-only in this stub, unlike Unity, where localEulerAngles can also be read back as
        /// Euler angles.
        /// </summary>
        public Vector3 localEulerAngles { set => localRotationField = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentField == null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        /// <summary>The world scale (exact without rotated, non-uniformly scaled parents, as in Unity).</summary>
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        /// <summary>A point in this transform's space to world space.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPositionField + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField == null ? q : parentField.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRotationField) * ((parentField == null ? p : parentField.InverseTransformPoint(p)) - localPositionField);
            return new Vector3(Div(q.x, localScaleField.x), Div(q.y, localScaleField.y), Div(q.z, localScaleField.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Moves along this transform's own axes.</summary>
        public void Translate(Vector3 translation) => position += TransformDirection(translation);
        /// <summary>Turns about this transform's own axes.</summary>
        public void Rotate(Vector3 eulers) => localRotationField = localRotationField * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        // ---- the tree ----
        public Transform parent => parentField;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentField) if (t == p) return true;
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>Moves this under p (null: a root); by default the world position, rotation and scale stay.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) { Console.Error.WriteLine("SetParent: cannot parent '" + name + "' under its own child."); return; }
            if (ReferenceEquals(p, parentField)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScaleField = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (nowActive != wasActive) Engine.ActiveChanged(gameObject, nowActive);
        }

        /// <summary>A descendant by relative path "A/B/C" (inactive ones too).</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    /// <summary>A Transform with a size: sizeDelta is the rectangle's size, pivot at its centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        internal RectTransform() { }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
