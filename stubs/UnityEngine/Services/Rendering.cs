// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures with real pixels, TextMesh, GUI (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Arrays are replaced, never changed in place, so a clone made by Instantiate never shares changes.
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		/// <summary>
		/// True whenever the renderer is enabled and its object is active; in Unity it is true only
		/// while some camera actually sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; m[0] = value; mats = m; }
		}
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material { get { return Own(0); } set { sharedMaterial = value; if (value != null) value.owner = this; } }
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { sharedMaterials = value; foreach (Material m in mats) if (m != null) m.owner = this; }
		}
		Material Own(int i)
		{
			if (i >= mats.Length || mats[i] == null) return null;
			if (mats[i].owner != this)
			{
				Material[] m = (Material[])mats.Clone();
				m[i] = new Material(mats[i]) { owner = this };
				m[i].name += " (Instance)";
				mats = m;
			}
			return mats[i];
		}
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader carrying the given name, so it never gives null; Unity
		/// returns null when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string n) { return colors.ContainsKey(n) || floats.ContainsKey(n) || textures.ContainsKey(n); }
		public void SetColor(string n, Color c) { colors[n] = c; }
		public Color GetColor(string n) { Color c; return colors.TryGetValue(n, out c) ? c : n == "_Color" ? Color.white : new Color(0, 0, 0, 0); }
		public void SetFloat(string n, float f) { floats[n] = f; }
		public float GetFloat(string n) { float f; return floats.TryGetValue(n, out f) ? f : 0f; }
		public void SetTexture(string n, Texture t) { textures[n] = t; }
		public Texture GetTexture(string n) { Texture t; return textures.TryGetValue(n, out t) ? t : null; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// Pixels are kept row by row from the bottom; coordinates outside the texture wrap around (repeat mode).
	public sealed class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		int Index(int x, int y) { return Wrap(y, height) * width + Wrap(x, width); }
		static int Wrap(int v, int n) { v %= n; return v < 0 ? v + n : v; }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
			float tx = fx - x, ty = fy - y;
			return Color.Lerp(Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx), Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx), ty);
		}
		/// <summary>
		/// Pixels set on this texture are readable at once and nothing is uploaded, so Apply does
		/// nothing; in Unity, Apply sends the changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public int positionCount { get { return positions.Length; } }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions = (Vector3[])positions.Clone(); positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called; in Unity, a system that does not loop stops
		/// playing by itself when its duration runs out.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}

	public sealed class GUISkin : Object { }

	public class GUIStyle
	{
		public string name { get; set; }
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	// Called from OnGUI; nothing is drawn. A button is pressed in the frame the left mouse button
	// is released over it (GUI y runs down from the top of the screen).
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; }
		public static bool Button(Rect position, string text)
		{
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
