// Stand-in for the engine (Unity): transforms and rect transforms, written from what the scripts call,
// not from the engine's source. A rect is its size around a centred pivot.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 localPositionValue;
        [SerializeField] private Quaternion localRotationValue = Quaternion.identity;
        [SerializeField] private Vector3 localScaleValue = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = value;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue);
            set => localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            set => localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Here this is only the product of the scales up the chain. Unity also takes parent
        /// rotation into account, so its value can differ when a rotated parent has a non-uniform
        /// scale.
        /// </summary>
        public Vector3 lossyScale => parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            int oldScene = root.gameObject.sceneId;

            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent == null) gameObject.sceneId = oldScene;

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleValue = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Engine.RefreshTree(gameObject);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotationValue) * (local - localPositionValue);
            return new Vector3(p.x / localScaleValue.x, p.y / localScaleValue.y, p.z / localScaleValue.z);
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotationValue = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);

        /// <summary>
        /// Finds a direct child by name, or a path of names separated by '/'.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        internal void ReplaceWith(Transform other)
        {
            other.localPositionValue = localPositionValue;
            other.localRotationValue = localRotationValue;
            other.localScaleValue = localScaleValue;
            other.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            foreach (Transform child in children)
            {
                child.parentTransform = other;
                other.children.Add(child);
            }
            children.Clear();
            isDestroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 size = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get => size;
            set => size = value;
        }

        public Rect rect => new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            // Here this is the local position's x and y. Unity measures it from the anchors to the
            // pivot, so the two agree only when the anchors sit at the parent's pivot.
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right, in world space.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(r.xMin, r.yMin, 0f);
            corners[1] = TransformPoint(r.xMin, r.yMax, 0f);
            corners[2] = TransformPoint(r.xMax, r.yMax, 0f);
            corners[3] = TransformPoint(r.xMax, r.yMin, 0f);
        }
    }
}
