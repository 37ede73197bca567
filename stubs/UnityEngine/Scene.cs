// Stand-in for the Unity engine: the scene, the copy that Instantiate makes, and the messages
// (Awake, Start, Update, OnGUI, OnDestroy, OnApplicationQuit) sent by name as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  internal static class Scene
  {
    internal static readonly List<GameObject> m_roots = new List<GameObject>();
    internal static readonly List<Object> m_destroyAtEndOfFrame = new List<Object>();
    private static readonly HashSet<Component> m_started = new HashSet<Component>();
    private static readonly Dictionary<(Type, string), MethodInfo> m_messages = new Dictionary<(Type, string), MethodInfo>();
    private static readonly Dictionary<Type, FieldInfo[]> m_serializedFields = new Dictionary<Type, FieldInfo[]>();

    internal static void Walk(GameObject root, Func<GameObject, bool> enter, Action<GameObject> visit)
    {
      if (!enter(root))
      {
        return;
      }
      visit(root);
      foreach (Transform child in root.transform.m_children.ToArray())
      {
        Walk(child.gameObject, enter, visit);
      }
    }

    /// <summary>Counts the changes to the scene; the lookups below are kept until the next change.</summary>
    private static int m_version;
    private static int m_cachedVersion = -1;
    private static GameObject[] m_activeGameObjects;
    private static readonly Dictionary<Type, Object[]> m_byType = new Dictionary<Type, Object[]>();

    internal static void Changed() => m_version++;

    internal static GameObject[] ActiveGameObjects()
    {
      if (m_cachedVersion != m_version)
      {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject root in m_roots.ToArray())
        {
          Walk(root, _ => true, found.Add);
        }
        m_activeGameObjects = found.ToArray();
        m_byType.Clear();
        m_cachedVersion = m_version;
      }
      return m_activeGameObjects;
    }

    internal static Object[] ActiveObjectsOfType(Type type)
    {
      GameObject[] active = ActiveGameObjects();
      if (!m_byType.TryGetValue(type, out Object[] found))
      {
        found = type == typeof(GameObject) ? active : active.SelectMany(go => go.m_components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
        m_byType[type] = found;
      }
      return found;
    }


    /// <summary>Puts a hierarchy into the scene and sends Awake to each of its components.</summary>
    internal static void Load(GameObject root)
    {
      Changed();
      if (root.transform.parent == null)
      {
        m_roots.Add(root);
      }
      List<GameObject> joined = new List<GameObject>();
      Walk(root, go => !go.m_inScene, go => { go.m_inScene = true; joined.Add(go); });
      foreach (GameObject go in joined)
      {
        go.m_awake = true;
        foreach (Component component in go.m_components.ToArray())
        {
          if (!component.m_destroyed)
          {
            SendMessage(component, "Awake");
          }
        }
      }
    }

    internal static MethodInfo FindMessage(Type type, string message, int parameterCount)
    {
      if (!m_messages.TryGetValue((type, message), out MethodInfo method))
      {
        for (Type t = type; t != null && method == null; t = t.BaseType)
        {
          method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == parameterCount);
        }
        m_messages[(type, message)] = method;
      }
      return method;
    }

    internal static void SendMessage(Component component, string message, params object[] arguments)
    {
      MethodInfo method = FindMessage(component.GetType(), message, arguments.Length);
      if (method == null)
      {
        return;
      }
      try
      {
        method.Invoke(component, arguments);
      }
      catch (TargetInvocationException exception)
      {
        // As in the engine, an exception in a message is logged and the frame goes on.
        Debug.LogError(exception.InnerException);
      }
    }

    internal static bool IsRunning(Component component) => !component.m_destroyed && (!(component is Behaviour behaviour) || behaviour.enabled);

    private static Component[] m_updated;
    private static int m_updatedVersion = -1;

    /// <summary>Sends Start to the components that have not had it yet, then Update.</summary>
    internal static void Update()
    {
      // The components with Start or Update are kept until the scene changes.
      if (m_updatedVersion != m_version)
      {
        m_updated = ActiveObjectsOfType(typeof(Component)).Cast<Component>()
          .Where(component => FindMessage(component.GetType(), "Start", 0) != null || FindMessage(component.GetType(), "Update", 0) != null).ToArray();
        m_updatedVersion = m_version;
      }
      Component[] components = m_updated;
      // Only Start and Update are sent here, while Unity also sends FixedUpdate and LateUpdate
      // every frame.
      foreach (Component component in components)
      {
        if (IsRunning(component) && m_started.Add(component))
        {
          SendMessage(component, "Start");
        }
      }
      foreach (Component component in components)
      {
        if (IsRunning(component))
        {
          SendMessage(component, "Update");
        }
      }
    }

    internal static void Broadcast(string message, params object[] arguments)
    {
      foreach (Component component in ActiveObjectsOfType(typeof(Component)).Cast<Component>().ToArray())
      {
        if (IsRunning(component))
        {
          SendMessage(component, message, arguments);
        }
      }
    }

    internal static void DestroyComponent(Component component)
    {
      Changed();
      if (component.gameObject.m_awake)
      {
        SendMessage(component, "OnDestroy");
      }
      component.m_destroyed = true;
      component.gameObject.m_components.Remove(component);
      m_started.Remove(component);
    }

    internal static void DestroyGameObject(GameObject gameObject)
    {
      if (gameObject.m_destroyed)
      {
        return;
      }
      Changed();
      foreach (Transform child in gameObject.transform.m_children.ToArray())
      {
        DestroyGameObject(child.gameObject);
      }
      foreach (Component component in gameObject.m_components.ToArray())
      {
        if (gameObject.m_awake)
        {
          SendMessage(component, "OnDestroy");
        }
        component.m_destroyed = true;
        m_started.Remove(component);
      }
      gameObject.m_destroyed = true;
      gameObject.transform.parent = null;
      m_roots.Remove(gameObject);
    }

    /// <summary>
    /// Copies a hierarchy as Instantiate does: the same component types, serialized fields copied,
    /// references into the hierarchy pointed at the copies. The copy joins the scene and wakes.
    /// </summary>
    internal static GameObject Clone(GameObject original)
    {
      Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      GameObject copy = CopyHierarchy(original, null, map);
      copy.name = original.name + "(Clone)";
      foreach (KeyValuePair<Object, Object> pair in map)
      {
        if (pair.Key is Component source && !(source is Transform))
        {
          foreach (FieldInfo field in SerializedFields(source.GetType()))
          {
            field.SetValue(pair.Value, CopyValue(field.GetValue(source), field.FieldType, map));
          }
        }
      }
      copy.transform.localPosition = original.transform.position;
      Load(copy);
      return copy;
    }

    private static GameObject CopyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> map)
    {
      GameObject copy = new GameObject(original.name);
      map[original] = copy;
      map[original.transform] = copy.transform;
      copy.transform.localPosition = original.transform.localPosition;
      copy.transform.localScale = original.transform.localScale;
      if (parent != null)
      {
        parent.m_children.Add(copy.transform);
        SetParentField(copy.transform, parent);
      }
      foreach (Component component in original.m_components.Skip(1))
      {
        Component componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
        componentCopy.m_gameObject = copy;
        if (component is Behaviour behaviour)
        {
          ((Behaviour)componentCopy).enabled = behaviour.enabled;
        }
        copy.m_components.Add(componentCopy);
        map[component] = componentCopy;
      }
      foreach (Transform child in original.transform.m_children)
      {
        CopyHierarchy(child.gameObject, copy.transform, map);
      }
      return copy;
    }

    private static readonly FieldInfo m_parentField = typeof(Transform).GetField("m_parent", BindingFlags.Instance | BindingFlags.NonPublic);

    private static void SetParentField(Transform child, Transform parent) => m_parentField.SetValue(child, parent);

    /// <summary>Public fields and those marked [SerializeField], of the type and its bases, as the engine serializes them.</summary>
    internal static FieldInfo[] SerializedFields(Type type)
    {
      if (!m_serializedFields.TryGetValue(type, out FieldInfo[] fields))
      {
        List<FieldInfo> list = new List<FieldInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        {
          foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
            if (serialized && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(field.FieldType))
            {
              list.Add(field);
            }
          }
        }
        fields = list.ToArray();
        m_serializedFields[type] = fields;
      }
      return fields;
    }

    private static bool IsSerializable(Type type)
    {
      if (type.IsArray)
      {
        return IsSerializable(type.GetElementType());
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        return IsSerializable(type.GetGenericArguments()[0]);
      }
      return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
        || (type.IsValueType && type.Namespace == "UnityEngine") || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type));
    }

    private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
    {
      switch (value)
      {
        // A null field stays null in the copy, whereas Unity's serializer gives an empty array or
        // list, or a new instance of a serializable class, for such a field.
        case null:
          return null;
        case Object reference:
          return map.TryGetValue(reference, out Object mapped) ? mapped : reference;
        case string _:
          return value;
        case Array array:
          Type elementType = type.GetElementType();
          Array arrayCopy = Array.CreateInstance(elementType, array.Length);
          for (int i = 0; i < array.Length; i++)
          {
            arrayCopy.SetValue(CopyValue(array.GetValue(i), elementType, map), i);
          }
          return arrayCopy;
        case IList list:
          Type itemType = type.GetGenericArguments()[0];
          IList listCopy = (IList)Activator.CreateInstance(type);
          foreach (object item in list)
          {
            listCopy.Add(CopyValue(item, itemType, map));
          }
          return listCopy;
      }
      if (type.IsPrimitive || type.IsEnum || value.GetType().IsValueType && value.GetType().Namespace == "UnityEngine")
      {
        return value;
      }
      object copy = Activator.CreateInstance(value.GetType(), true);
      foreach (FieldInfo field in SerializedFields(value.GetType()))
      {
        field.SetValue(copy, CopyValue(field.GetValue(value), field.FieldType, map));
      }
      return copy;
    }
  }
}
