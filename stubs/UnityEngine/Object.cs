// A plain stand-in for Unity's engine, written from this project's callers: objects, their components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Marks a private field that Unity serializes.
/// </summary>
public class SerializeField : Attribute {
}

/// <summary>
/// The base of everything that Unity keeps.
/// </summary>
public class Object {

    public string name;

    /// <summary>
    /// Clones a game object, with copies of its components and children, into the scene.
    /// </summary>
    public static Object Instantiate(Object original) {
        // A component throws an invalid cast here; Unity clones the component's game object and
        // returns the copied component.
        return ((GameObject)original).Clone(null);
    }
}

/// <summary>
/// An object in the scene: a transform and a list of components.
/// </summary>
public class GameObject : Object {

    public string tag = "Untagged";
    public int layer;
    internal bool active = true;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name) {
        this.name = name;
        // The transform is never put in components, so GetComponent<Transform>() gives null here,
        // where Unity returns it.
        transform = new Transform { gameObject = this };
        Scene.objects.Add(this);
    }
    public Transform transform { get; }
    public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
        active = value;
    }
    public T GetComponent<T>() {
        return components.OfType<T>().FirstOrDefault();
    }
    /// <summary>
    /// Adds a component; as Unity's serializer does, no public or [SerializeField] string is left null.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        for (Type type = typeof(T); type != typeof(Component); type = type.BaseType) {
            foreach (FieldInfo field in type.GetFields(Scene.Members | BindingFlags.DeclaredOnly)) {
                if (field.FieldType == typeof(string) && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    && field.GetValue(component) == null) {
                    field.SetValue(component, "");
                }
            }
        }
        components.Add(component);
        return component;
    }
    /// <summary>
    /// The first active object with the tag, else null.
    /// </summary>
    public static GameObject FindWithTag(string tag) {
        // An undefined tag gives null here, where Unity throws.
        return Scene.objects.FirstOrDefault(obj => obj.activeInHierarchy && obj.tag == tag);
    }
    internal GameObject Clone(Transform parent) {
        GameObject clone = new GameObject(name) { tag = tag, layer = layer, active = active };
        clone.transform.position = transform.position;
        clone.transform.rotation = transform.rotation;
        clone.transform.localScale = transform.localScale;
        clone.transform.parent = parent;
        foreach (Component component in components) {
            clone.components.Add(component.CopyTo(clone));
        }
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.Clone(clone.transform);
        }
        return clone;
    }
}

/// <summary>
/// A part of a game object.
/// </summary>
public class Component : Object {

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
    public Collider2D collider2D => GetComponent<Collider2D>();

    public T GetComponent<T>() {
        return gameObject.GetComponent<T>();
    }
    public T[] GetComponents<T>() {
        return gameObject.components.OfType<T>().ToArray();
    }
    /// <summary>
    /// The first component of the type on this object, else on its parents.
    /// </summary>
    public T GetComponentInParent<T>() {
        for (Transform t = transform; t != null; t = t.parent) {
            T component = t.gameObject.GetComponent<T>();
            if (component != null) {
                return component;
            }
        }
        return default;
    }
    internal Component CopyTo(GameObject owner) {
        // Field references still point at the original's objects, where Unity remaps references
        // inside the cloned hierarchy to the clones.
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

/// <summary>
/// Where an object stands; values are world values.
/// </summary>
public class Transform : Component {

    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
    Transform parentTransform;
    readonly List<Transform> children = new List<Transform>();

    public Transform parent {
        get { return parentTransform; }
        set {
            parentTransform?.children.Remove(this);
            // Children keep their own world position, so moving a parent doesn't move them, unlike
            // Unity.
            parentTransform = value;
            parentTransform?.children.Add(this);
        }
    }
    public int childCount => children.Count;

    public Transform GetChild(int index) {
        return children[index];
    }
}

/// <summary>
/// A component that can be switched on and off.
/// </summary>
public class Behaviour : Component {

    public bool enabled = true;
}

/// <summary>
/// A script: the player loop sends it its messages by name.
/// </summary>
public class MonoBehaviour : Behaviour {

    /// <summary>
    /// Finds the IEnumerator method by name and runs it at once up to its first yield.
    /// </summary>
    public Coroutine StartCoroutine(string methodName, object value = null) {
        MethodInfo method = GetType().GetMethod(methodName, Scene.Members);
        return Scene.StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }), this, methodName);
    }
    /// <summary>
    /// Stops the coroutines that this behaviour started by that name.
    /// </summary>
    public void StopCoroutine(string methodName) {
        Scene.StopCoroutines(this, methodName);
    }
    /// <summary>
    /// Calls the method of that name, private or public, if the class has one.
    /// </summary>
    internal void Send(string message, params object[] args) {
        GetType().GetMethod(message, Scene.Members)?.Invoke(this, args);
    }
}
