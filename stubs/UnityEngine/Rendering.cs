// Stand-in for Unity's rendering: cameras with an orthographic screen mapping, textures (real PNG), sprites, renderers, text layout.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public class Material : Object { internal Material() { } }
	public class Font : Object { }
	public class Canvas : Behaviour { }

	/// <summary>Orthographic only: the camera's view is 2 * orthographicSize high, centred on its position, over its rect of the screen.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Draws nothing, unlike Unity, which renders the camera's view into its target.
		/// </summary>
		public void Render() { }

		float UnitsPerPixel { get { return 2f * orthographicSize / (Screen.height * rect.height); } }
		Vector2 ScreenCentre { get { return new Vector2(Screen.width * (rect.x + rect.width / 2f), Screen.height * (rect.y + rect.height / 2f)); } }

		/// <summary>
		/// Ignores the camera's rotation, unlike Unity, whose screen-to-world mapping turns with
		/// the camera; only position, orthographicSize and rect count.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			Vector2 c = ScreenCentre;
			return new Vector3(p.x + (position.x - c.x) * UnitsPerPixel, p.y + (position.y - c.y) * UnitsPerPixel, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			Vector2 c = ScreenCentre;
			return new Vector3(c.x + (position.x - p.x) / UnitsPerPixel, c.y + (position.y - p.y) / UnitsPerPixel, position.z - p.z);
		}

		// The part of the world this camera shows, for Renderer.isVisible.
		internal bool Sees(Bounds b)
		{
			Vector3 p = transform.position;
			float h = orthographicSize, w = h * Screen.width * rect.width / (Screen.height * rect.height);
			return Mathf.Abs(b.center.x - p.x) <= w + b.extents.x && Mathf.Abs(b.center.y - p.y) <= h + b.extents.y;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		static RenderTexture() { World.OnReset += () => active = null; }

		internal RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	/// <summary>Pixels are kept as RGBA bytes, rows top first; ReadPixels reads a blank image.</summary>
	public class Texture2D : Texture
	{
		byte[] m_Pixels;

		internal Texture2D() : this(1, 1, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new byte[width * height * 4];
		}

		public void Apply() { }

		public void ReadPixels(Rect source, int destX, int destY) { }

		public byte[] EncodeToPNG()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WritePng(m_Pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			try
			{
				ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				m_Pixels = image.Data;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	public class Sprite : Object
	{
		Bounds m_Bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

		internal Sprite() { }

		public Bounds bounds { get { return m_Bounds; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			Vector3 centre = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { m_Bounds = new Bounds(centre, size) };
		}
	}

	/// <summary>bounds: a unit box (or the sprite) scaled by the object's world scale, at its position.</summary>
	public class Renderer : Component
	{
		public Material material;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool useLightProbes = true;

		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }

		public Bounds bounds
		{
			get
			{
				Bounds b = LocalBounds;
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.position;
				// Ignores the transform's rotation, unlike Unity, whose renderer bounds enclose
				// the rotated shape; only position and lossyScale are applied.
				return new Bounds(new Vector3(c.x + b.center.x * s.x, c.y + b.center.y * s.y, c.z + b.center.z * s.z),
					new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
			}
		}

		public bool isVisible
		{
			// Tests only Camera.main and ignores whether the renderer is enabled, unlike Unity,
			// where any camera that renders the object, the editor's Scene view included, makes it
			// visible.
			get { Camera cam = Camera.main; return gameObject.activeInHierarchy && cam != null && cam.Sees(bounds); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		/// <summary>
		/// SetColors and SetWidth discard their arguments, unlike Unity's LineRenderer, which keeps
		/// and draws them.
		/// </summary>
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
	}

	public class TextMesh : Component
	{
		public Font font;
		public string text = "";
	}

	public class RectOffset
	{
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
		public Vector2 generationExtents;
	}

	/// <summary>Counts lines by '\n' and wraps at the width given, a half em for each narrow character and a full em for each wide one.</summary>
	public class TextGenerator
	{
		public int lineCount { get; private set; }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			int lines = 0;
			foreach (string line in (str ?? "").Split('\n'))
			{
				float w = 0f;
				foreach (char c in line) w += c < 0x80 ? settings.fontSize * 0.5f : settings.fontSize;
				lines += settings.generationExtents.x > 0f && w > 0f ? (int)Math.Ceiling(w / settings.generationExtents.x) : 1;
			}
			lineCount = lines;
			return true;
		}
	}
}
