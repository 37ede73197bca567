using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the editor does for a scene or a prefab: makes objects, adds components, sets their
/// serialized fields and registers templates under their Resources paths.
/// </summary>
public static class Build
{
  /// <summary>The ASCII atlas that TextSprite.SetAtlasTileByASCII indexes: 16 tiles a row, row 0 at the top.</summary>
  public static IVector2 AsciiTile(char letter) => new IVector2(letter % 16, 15 - letter / 16);

  public static GameObject Object(string name, Transform parent = null)
  {
    GameObject gameObject = new GameObject(name);
    if (parent != null)
    {
      gameObject.transform.parent = parent;
    }
    return gameObject;
  }

  /// <summary>An object placed at a screen column and row, nearer the camera for a lower z.</summary>
  public static GameObject Object(string name, Transform parent, int column, int row, float z = 0)
  {
    GameObject gameObject = Object(name, parent);
    gameObject.transform.localPosition = ScreenText.At(column, row, z);
    return gameObject;
  }

  /// <summary>Adds a component and sets its serialized fields, given as name and value pairs.</summary>
  public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
  {
    T component = gameObject.AddComponent<T>();
    Set(component, fields);
    return component;
  }

  /// <summary>Sets serialized fields of a component already made, and hands it back.</summary>
  public static T Add<T>(T component, params object[] fields) where T : Component
  {
    Set(component, fields);
    return component;
  }

  public static void Set(object target, params object[] fields)
  {
    for (int i = 0; i < fields.Length; i += 2)
    {
      Engine.SetField(target, (string)fields[i], fields[i + 1]);
    }
  }

  /// <summary>A blank sprite: a mesh filter and a renderer with no art, and a tinted sprite showing one ASCII tile.</summary>
  public static T Sprite<T>(GameObject gameObject, char letter = ' ') where T : SimpleSprite
  {
    gameObject.AddComponent<MeshFilter>();
    gameObject.AddComponent<MeshRenderer>();
    IVector2 tile = AsciiTile(letter);
    return Add<T>(gameObject, "m_x", tile.x, "m_y", tile.y);
  }

  /// <summary>An object with only a renderer, as backgrounds and borders are.</summary>
  public static GameObject Blank(string name, Transform parent = null)
  {
    GameObject gameObject = Object(name, parent);
    gameObject.AddComponent<MeshFilter>();
    gameObject.AddComponent<MeshRenderer>();
    return gameObject;
  }

  /// <summary>A text area whose bottom left letter stands at the column and row given, from its parent.</summary>
  public static TextArea Text(string name, Transform parent, int width, int height, int column = 0, int row = 0)
  {
    GameObject gameObject = Object(name, parent);
    gameObject.transform.localPosition = ScreenText.At(column, row);
    return Add<TextArea>(gameObject, "m_width", width, "m_height", height);
  }

  public static MouseReceiver Receiver(string name, Transform parent)
  {
    GameObject gameObject = Object(name, parent);
    gameObject.AddComponent<BoxCollider>();
    return gameObject.AddComponent<MouseReceiver>();
  }

  public static Icon Icon(string name, Transform parent)
  {
    GameObject gameObject = Object(name, parent);
    Sprite<TintedSprite>(gameObject);
    return gameObject.AddComponent<Icon>();
  }

  /// <summary>Registers a template under its Resources path; it stays outside the scene.</summary>
  public static T Template<T>(string path, T template) where T : Object
  {
    Resources.Register(path, template is Component component ? component.gameObject : (Object)template);
    return template;
  }

  public static List<T> List<T>(params T[] items) => new List<T>(items);
}
