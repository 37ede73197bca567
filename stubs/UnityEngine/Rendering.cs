// Stand-in for the Unity engine: cameras, the screen, renderers, materials, textures, meshes and
// colliders. They hold their values and draw nothing; a raycast hits nothing.
using System;

namespace UnityEngine
{
  public enum FilterMode
  {
    Point,
    Bilinear,
    Trilinear,
  }

  public enum TextureWrapMode
  {
    Repeat,
    Clamp,
  }

  public enum TextureFormat
  {
    ARGB32 = 5,
  }

  public struct Resolution
  {
    public int width { get; set; }
    public int height { get; set; }
  }

  public static class Screen
  {
    public static int width { get; private set; } = 1152;
    public static int height { get; private set; } = 864;
    public static Resolution currentResolution => new Resolution { width = width, height = height };

    /// <summary>A switch to or from full screen takes effect when the current frame is finished.</summary>
    public static bool fullScreen
    {
      get => m_fullScreen;
      set => m_pending = (m_pending?.width ?? width, m_pending?.height ?? height, value);
    }

    private static bool m_fullScreen;

    private static (int width, int height, bool fullScreen)? m_pending;

    /// <summary>A new resolution takes effect when the current frame is finished.</summary>
    public static void SetResolution(int newWidth, int newHeight, bool fullscreen) => m_pending = (newWidth, newHeight, fullscreen);

    /// <summary>Applies the resolution and full-screen switch asked for during the frame; the engine calls it at the frame's end.</summary>
    internal static void EndFrame()
    {
      if (m_pending is (int newWidth, int newHeight, bool fullscreen))
      {
        (width, height, m_fullScreen, m_pending) = (newWidth, newHeight, fullscreen, null);
      }
    }
  }

  public class Camera : Behaviour
  {
    /// <summary>The first enabled camera in the scene.</summary>
    public static Camera main => Array.Find((Object[])FindObjectsOfType(typeof(Camera)), camera => ((Camera)camera).enabled) as Camera;

    public float orthographicSize { get; set; } = 1;
    public Rect pixelRect { get; set; }
    public int pixelWidth => Screen.width;
    public int pixelHeight => Screen.height;

    /// <summary>Orthographic mapping: the screen's centre is the camera's position.</summary>
    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      float unitsPerPixel = 2 * orthographicSize / pixelHeight;
      Vector3 centre = transform.position;
      return new Vector3(centre.x + (position.x - pixelWidth / 2f) * unitsPerPixel, centre.y + (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
    }

    public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), new Vector3(0, 0, 1));
  }

  public struct Ray
  {
    public Ray(Vector3 origin, Vector3 direction)
    {
      this.origin = origin;
      this.direction = direction;
    }

    public Vector3 origin { get; }
    public Vector3 direction { get; }
  }

  public struct RaycastHit
  {
    public Collider collider { get; internal set; }
  }

  public static class Physics
  {
    /// <summary>Nothing is drawn, so nothing is hit; every job is reached with keys.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
      hitInfo = new RaycastHit();
      return false;
    }
  }

  public class Collider : Component
  {
    public bool enabled { get; set; } = true;
  }

  public class BoxCollider : Collider
  {
    public Vector3 size { get; set; }
  }

  public class Renderer : Component
  {
    public bool enabled { get; set; } = true;
    public Material sharedMaterial { get; set; }

    public Material material
    {
      get { return sharedMaterial; }
      set { sharedMaterial = value; }
    }
  }

  public class MeshRenderer : Renderer
  {
  }

  public class Material : Object
  {
    public Texture mainTexture { get; set; }
  }

  public class Texture : Object
  {
    public virtual int width { get; set; }
    public virtual int height { get; set; }
    public FilterMode filterMode { get; set; }
    public TextureWrapMode wrapMode { get; set; }
  }

  public class Texture2D : Texture
  {
    private Color[] m_pixels;

    public Texture2D(int width, int height, TextureFormat format, bool mipmap)
    {
      this.width = width;
      this.height = height;
      m_pixels = new Color[width * height];
    }

    public void SetPixels(Color[] colors) => m_pixels = (Color[])colors.Clone();

    /// <summary>The pixel at a column and row, counted from the bottom left as SetPixels lays them.</summary>
    public Color GetPixel(int x, int y) => m_pixels[x + y * width];

    public void Apply()
    {
    }
  }

  public class Mesh : Object
  {
    public Vector2[] uv { get; set; } = new Vector2[0];
    public Color32[] colors32 { get; set; } = new Color32[0];
  }

  public class MeshFilter : Component
  {
    public Mesh mesh { get; set; }
  }
}
