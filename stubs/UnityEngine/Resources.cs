// Stand-in for the Unity engine: Resources loads what the host registered under a path
// (templates, text assets); an unregistered path gives null, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public static class Resources
  {
    private static readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

    /// <summary>For the host: makes an asset loadable under its path, as a file under a Resources folder is.</summary>
    public static void Register(string path, Object asset) => m_assets[path] = asset;

    public static Object Load(string path) => m_assets.TryGetValue(path, out Object asset) ? asset : null;

    public static Object Load(string path, Type type) => As(Load(path), type);

    public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

    public static T[] LoadAll<T>(string folder) where T : Object
    {
      string prefix = folder.TrimEnd('/') + "/";
      return m_assets.Where(pair => pair.Key.StartsWith(prefix, StringComparison.Ordinal))
        .Select(pair => As(pair.Value, typeof(T))).OfType<T>().ToArray();
    }

    public static void UnloadUnusedAssets()
    {
    }

    private static Object As(Object asset, Type type)
    {
      if (asset is GameObject gameObject && typeof(Component).IsAssignableFrom(type))
      {
        return gameObject.m_components.FirstOrDefault(type.IsInstanceOfType);
      }
      return type.IsInstanceOfType(asset) ? asset : null;
    }
  }

  public class TextAsset : Object
  {
    public TextAsset(string text)
    {
      this.text = text;
    }

    public string text { get; }
  }
}
