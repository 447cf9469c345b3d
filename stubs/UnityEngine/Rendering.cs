// Stand-in for Unity: cameras, renderers, sprites, materials, textures, text, animators and
// immediate-mode drawing. Nothing is drawn; geometry and state are kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] bool ownsMaterial;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; } = new Material("");

		// Like Unity, the first use of material gives this renderer a copy of its own.
		public Material material
		{
			get { if (!ownsMaterial) { sharedMaterial = new Material(sharedMaterial); ownsMaterial = true; } return sharedMaterial; }
			set { sharedMaterial = value; ownsMaterial = true; }
		}
		/// <summary>
		/// Here a renderer holds a single material: the getter wraps material in a one-element
		/// array and the setter keeps only the first entry, while Unity keeps the whole array.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		// The world box around the local box, after the transform.
		public virtual Bounds bounds { get { return WorldBounds(transform, new Bounds(Vector3.zero, Vector3.zero)); } }

		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			var b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
			Vector3 e = local.extents;
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds { get { return WorldBounds(transform, sprite == null ? new Bounds() : sprite.bounds); } }
	}

	// Its mesh is Unity's built-in quad: one unit square around the object's centre.
	public class MeshRenderer : Renderer
	{
		public override Bounds bounds { get { return WorldBounds(transform, new Bounds(Vector3.zero, new Vector3(1, 1, 0))); } }
	}

	public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// Local bounds: the rect in world units, placed by its pivot (in pixels from the bottom left).
		public Bounds bounds
		{
			get
			{
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
				var center = new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0);
				return new Bounds(center, size);
			}
		}

		// The pivot is given as a fraction of the rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite
			{
				name = texture == null ? "" : texture.name, texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
			};
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		/// <summary>
		/// The contents string is ignored and a new blank Shader is used, whereas Unity's
		/// Material(string) builds the shader from that source.
		/// </summary>
		public Material(string contents) { shader = new Shader(); }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; colors = new Dictionary<string, Color>(source.colors); }

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		/// <summary>
		/// SetPass activates nothing here and always answers true, where Unity binds the shader
		/// pass for GL drawing and can answer false.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width; this.height = height;
			pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}

		/// <summary>
		/// Coordinates outside the texture are not clamped or wrapped by wrap mode as in Unity;
		/// they index the array directly, so they throw or read from another row.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		/// <summary>
		/// Apply does nothing here; in Unity it uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }

	// An orthographic camera looking along +z; its height on screen is twice orthographicSize.
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;
		public Color backgroundColor { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public RenderingPath renderingPath { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get { return Host.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		public static Camera[] allCameras { get { return Host.FindAll<Camera>().Where(c => c.enabled).ToArray(); } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Only the camera's position is used in this mapping; Unity also applies the camera's
			// rotation.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	// Immediate-mode GUI in screen pixels from the top left. A button answers true in the frame
	// when the mouse is released inside it.
	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();

		static bool Clicked(Rect r)
		{
			return Input.GetMouseButtonUp(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}

		public static bool Button(Rect position, string text) { return Clicked(position); }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Toggle(Rect position, bool value, string text) { return Clicked(position) ? !value : value; }
	}

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	// Records the parameters the scripts set; the animations themselves are Unity data.
	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public float speed { get; set; } = 1;
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float startSize { get; set; } = 1;
		public float startSpeed { get; set; } = 5;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
