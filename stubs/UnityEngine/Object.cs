// Stand-in for Unity's objects, components and transforms: a plain replacement with the members the
// scripts call, so that they build and run outside the engine. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }

        // A destroyed object compares equal to null.
        static bool IsNull(Object obj) { return ReferenceEquals(obj, null) || obj.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        internal bool activeSelfFlag = true;
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.buildingAsset;
            components.Add(new Transform { owner = this });
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (transform.parentTrf == null || transform.parentTrf.gameObject.activeInHierarchy); }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform)) return (T)(Component)transform.ToRectTransform();
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Attach(this, component);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T found) return found;
            return default(T);
        }

        public T GetComponentInChildren<T>() { return transform.FindInChildren<T>(false); }

        public static GameObject Find(string name) { return Engine.Find(name); }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return transform.FindInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.FindInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; Engine.Refresh(owner); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTrf;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTrf; } set { SetParent(value); } }

        Vector3 lossyScale
        {
            get { return parentTrf == null ? localScale : Vector3.Scale(parentTrf.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTrf == null ? localPosition : parentTrf.TransformPoint(localPosition); }
            set { localPosition = parentTrf == null ? value : parentTrf.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTrf == null ? localRotation : parentTrf.rotation * localRotation; }
            set { localRotation = parentTrf == null ? value : Quaternion.Inverse(parentTrf.rotation) * value; }
        }

        Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTrf != null) parentTrf.children.Remove(this);
            parentTrf = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Engine.Refresh(owner);
        }

        // Direct children by name, inactive ones too.
        public Transform Find(string name)
        {
            // A name that contains slashes is compared whole here. Unity's Transform.Find treats
            // such a name as a path down through descendants.
            foreach (Transform child in children)
                if (child.name == name) return child;
            return null;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal T FindInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !owner.activeInHierarchy) return default(T);
            T found = owner.GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in children)
            {
                found = child.FindInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        // AddComponent<RectTransform> replaces the object's Transform, as in Unity.
        internal RectTransform ToRectTransform()
        {
            if (this is RectTransform rect) return rect;
            rect = new RectTransform { owner = owner, parentTrf = parentTrf, children = children };
            rect.localPosition = localPosition;
            rect.localRotation = localRotation;
            rect.localScale = localScale;
            if (parentTrf != null) parentTrf.children[parentTrf.children.IndexOf(this)] = rect;
            foreach (Transform child in children) child.parentTrf = rect;
            owner.components[0] = rect;
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
