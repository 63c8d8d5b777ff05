// Stands in for UnityEngine.Transform and RectTransform: the parent/child tree, sibling order,
// local position/scale/angles and a simple world position (parents' positions and scales, no
// rotation). Every GameObject here has a RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform parentTransform;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = lossyScale, d = point - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform)) return;
            if (parent != null && (parent == this || parent.IsChildOf(this)))
            {
                Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
                return;
            }
            Vector3 world = position, scale = lossyScale;
            EngineLoop.Unlink(this);
            parentTransform = parent;
            EngineLoop.Link(this, -1);
            if (worldPositionStays)
            {
                localPosition = parent == null ? world : parent.InverseTransformPoint(world);
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y,
                    ps.z == 0 ? scale.z : scale.z / ps.z);
            }
            EngineLoop.RefreshActivation(gameObject);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public int GetSiblingIndex() => EngineLoop.Siblings(this).IndexOf(this);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetSiblingIndex(int index)
        {
            EngineLoop.Unlink(this);
            EngineLoop.Link(this, index);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        // Walks the live child list by index, as Unity's does: children destroyed with Destroy
        // stay until the end of the frame, so they are still walked.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        internal void CopyLayoutFrom(Transform source)
        {
            localPosition = source.localPosition;
            localScale = source.localScale;
            localEulerAngles = source.localEulerAngles;
            if (this is RectTransform to && source is RectTransform from)
            {
                to.sizeDelta = from.sizeDelta;
                to.pivot = from.pivot;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // The anchors are taken to sit on the parent's pivot, so this is localPosition's x and y.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size here is sizeDelta alone. In Unity that holds only when the anchors meet at one
        /// point; otherwise the parent's size adds to it.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
