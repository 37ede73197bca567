// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform,
// MonoBehaviour), Instantiate with the engine's copy of serialized fields, Destroy and the scene
// queries. Templates (prefabs) are objects that never joined the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    private string m_name = string.Empty;
    internal bool m_destroyed;

    public virtual string name
    {
      get { return m_name; }
      set { m_name = value; }
    }

    private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.m_destroyed;

    public static bool operator ==(Object a, Object b)
    {
      bool aNull = IsNull(a);
      bool bNull = IsNull(b);
      return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object obj) => !IsNull(obj);
    public override bool Equals(object other) => other is Object obj ? this == obj : other == null && IsNull(this);
    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    /// <summary>
    /// Gives the name alone, unlike Unity, whose ToString puts the type in brackets after the name.
    /// </summary>
    public override string ToString() => name;

    public static Object Instantiate(Object original)
    {
      if (IsNull(original))
      {
        throw new ArgumentException("The Object you want to instantiate is null.");
      }

      if (original is GameObject gameObject)
      {
        return Scene.Clone(gameObject);
      }

      if (original is Component component)
      {
        GameObject copy = Scene.Clone(component.gameObject);
        int index = component.gameObject.m_components.IndexOf(component);
        return copy.m_components[index];
      }

      // A shallow member copy, so arrays and other referenced objects stay shared with the
      // original; Unity instead makes a serialized copy.
      Object clone = (Object)original.MemberwiseClone();
      clone.name = original.name + "(Clone)";
      return clone;
    }

    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

    /// <summary>Destroys the object at the end of the frame, as the engine does.</summary>
    public static void Destroy(Object obj) => Scene.m_destroyAtEndOfFrame.Add(obj);

    public static void DestroyImmediate(Object obj)
    {
      if (IsNull(obj))
      {
        return;
      }

      if (obj is GameObject gameObject)
      {
        Scene.DestroyGameObject(gameObject);
      }
      else if (obj is Transform transform)
      {
        // Destroys the whole object here, unlike Unity, which refuses to destroy a Transform and
        // logs an error.
        Scene.DestroyGameObject(transform.gameObject);
      }
      else if (obj is Component component)
      {
        Scene.DestroyComponent(component);
      }
      else
      {
        obj.m_destroyed = true;
      }
    }

    public static Object FindObjectOfType(Type type) => Scene.ActiveObjectsOfType(type).FirstOrDefault();

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    public static Object[] FindObjectsOfType(Type type) => (Object[])Scene.ActiveObjectsOfType(type).Clone();
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_inScene;
    internal bool m_awake;

    /// <summary>A new object outside the scene (a template) until the host loads it.</summary>
    public GameObject(string name)
    {
      // Unity differs here: a new GameObject joins the active scene at once.
      this.name = name;
      AddComponent<Transform>();
    }

    public Transform transform => (Transform)m_components[0];
    public GameObject gameObject => this;

    /// <summary>Nothing deactivates an object: every object is active.</summary>
    public bool activeInHierarchy => true;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
      Component component = (Component)Activator.CreateInstance(type, true);
      component.m_gameObject = this;
      m_components.Add(component);
      Scene.Changed();
      if (m_awake)
      {
        Scene.SendMessage(component, "Awake");
      }
      return component;
    }

    public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
  }

  public class Component : Object
  {
    internal GameObject m_gameObject;

    public GameObject gameObject => m_gameObject;
    public Transform transform => m_gameObject.transform;

    public override string name
    {
      get { return m_gameObject.name; }
      set { m_gameObject.name = value; }
    }

    public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();

    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>()
    {
      List<T> found = new List<T>();
      Scene.Walk(m_gameObject, _ => true, go => found.AddRange(go.m_components.OfType<T>()));
      return found.ToArray();
    }
  }

  public class Behaviour : Component
  {
    /// <summary>
    /// Only stores the flag; Unity also sends OnEnable or OnDisable to a MonoBehaviour on an active
    /// object when the value changes.
    /// </summary>
    public bool enabled { get; set; } = true;
  }

  public class MonoBehaviour : Behaviour
  {
  }

  public class Transform : Component, IEnumerable
  {
    private Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

    public Vector3 position
    {
      // Adds only the parent's position; Unity's world position also applies the parents' rotation
      // and scale.
      get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
      set { localPosition = m_parent == null ? value : value - m_parent.position; }
    }

    /// <summary>Setting the parent keeps the world position, as in the engine.</summary>
    public Transform parent
    {
      get { return m_parent; }
      set
      {
        Vector3 worldPosition = position;
        m_parent?.m_children.Remove(this);
        m_parent = value;
        m_parent?.m_children.Add(this);
        position = worldPosition;
        Scene.Changed();
        if (gameObject.m_inScene)
        {
          Scene.m_roots.Remove(gameObject);
          if (m_parent == null)
          {
            Scene.m_roots.Add(gameObject);
          }
        }
        else if (m_parent != null && m_parent.gameObject.m_inScene)
        {
          Scene.Load(gameObject);
        }
      }
    }

    public Transform Find(string path)
    {
      Transform current = this;
      foreach (string part in path.Split('/'))
      {
        current = current?.m_children.FirstOrDefault(child => child.name == part);
      }
      return current;
    }

    public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
  }
}
