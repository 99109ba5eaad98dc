// Stand-in for UnityEngine.Transform (the Unity engine is not on these machines): the hierarchy (parent, children,
// siblings, Find by path) and local and world position, rotation and scale, the world ones computed through the
// parents' matrices.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        /// <summary>
        /// Only Self is defined here. Unity's Space also has World (0), for which Rotate takes the
        /// axis as given in world space.
        /// </summary>
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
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

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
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

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
                return;
            for (Transform ancestor = newParent; ancestor != null; ancestor = ancestor.parentTransform)
                if (ancestor == this)
                {
                    Debug.LogError("Cannot parent a transform to itself or to one of its children.");
                    return;
                }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            GameObject owner = gameObject;
            bool wasLive = owner.IsLive;
            bool wasActive = wasLive && owner.activeInHierarchy;

            if (parentTransform != null)
                parentTransform.Children.Remove(this);
            else
                owner.SceneData?.Roots.Remove(owner);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                owner.SetSceneInHierarchy(newParent.gameObject.SceneData);
            }
            else
            {
                owner.SceneData?.Roots.Add(owner);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            bool isActive = owner.IsLive && owner.activeInHierarchy;
            if (wasActive && !isActive)
                owner.Deactivate();
            else if (wasLive && !wasActive && isActive)
                owner.Activate();
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? value : value / by;
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException in this stub,
            // where Unity throws a UnityException.
            return Children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.Children.Find(child => child.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        /// <summary>Unity's obsolete Transform.FindChild, the same as Find.</summary>
        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public bool IsChildOf(Transform ancestor)
        {
            for (Transform current = this; current != null; current = current.parentTransform)
                if (current == ancestor)
                    return true;
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike Unity, where the sibling index of a
            // root object also reorders the scene's root objects.
            if (parentTransform == null)
                return;
            List<Transform> siblings = parentTransform.Children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return localToWorldMatrix.MultiplyPoint3x4(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(point);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }

        internal virtual void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
        }

        /// <summary>AddComponent&lt;RectTransform&gt;: the new transform takes this one's place and children.</summary>
        internal Transform ChangeTo(Transform replacement)
        {
            replacement.CopyLocal(this);
            replacement.parentTransform = parentTransform;
            if (parentTransform != null)
                parentTransform.Children[parentTransform.Children.IndexOf(this)] = replacement;
            foreach (Transform child in Children)
            {
                child.parentTransform = replacement;
                replacement.Children.Add(child);
            }
            Children.Clear();
            gameObject.Attach(replacement);
            IsDestroyed = true;
            return replacement;
        }
    }
}
