// Stand-in for the Unity engine: the editor and serialization attributes that src/ uses.
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AddComponentMenu : Attribute
  {
    public AddComponentMenu(string menuName)
    {
      componentMenu = menuName;
    }

    public string componentMenu { get; }
  }
}

// The game names these two namespaces in `using` lines only; each holds one internal marker so
// that the namespace exists.
namespace UnityEngine.Networking
{
  internal static class NamespaceMarker
  {
  }
}

namespace UnityEngine.SceneManagement
{
  internal static class NamespaceMarker
  {
  }
}
