// Stand-in for Unity's Transform and RectTransform: world positions, with children following
// their parent's moves (no rotation or scale applied to children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each world position as the parent's position plus a local offset, so children follow
    /// moves; SetParent and Adopt keep the child lists in step with the parent links.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public float rotation { get; set; }

        public Vector3 position
        {
            // Unlike Unity, the parent's scale and rotation are not applied here, only its
            // position.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = world;
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>A copy with no parent and no children, at the origin.</summary>
        internal override Component CloneComponent()
        {
            Transform copy = (Transform)base.CloneComponent();
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            copy.localPosition = Vector3.zero;
            return copy;
        }

        internal void Adopt(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            foreach (Transform child in old.children.ToArray()) child.parentTransform = this;
            children.AddRange(old.children);
            if (old.parentTransform != null)
            {
                int at = old.parentTransform.children.IndexOf(old);
                old.parentTransform.children[at] = this;
                parentTransform = old.parentTransform;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
