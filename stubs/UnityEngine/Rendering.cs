// Unity engine stand-in: cameras, lights, renderers, materials, textures (PNG encoding), animators,
// particles, colliders. Nothing is drawn: components keep the state the game sets and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// The first enabled, active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
						foreach (Component c in go.m_comps) if (c is Camera cam && cam.enabled && !cam.m_destroyed) return cam;
				return null;
			}
		}
		// Rendering only clears the target to the background colour.
		public void Render() { if (targetTexture != null) targetTexture.Fill(backgroundColor); }

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 v = Quaternion.Inverse(t.rotation) * (p - t.position);
			float h = HalfHeight(v.z), w = h * aspect;
			if (h == 0f) return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, v.z);
			return new Vector3((v.x / w + 1f) * 0.5f * pixelWidth, (v.y / h + 1f) * 0.5f * pixelHeight, v.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Transform t = transform;
			float nx = s.x / pixelWidth * 2f - 1f, ny = s.y / pixelHeight * 2f - 1f;
			float h = HalfHeight(nearClipPlane), w = h * aspect;
			Vector3 onNear = t.position + t.rotation * new Vector3(nx * w, ny * h, nearClipPlane);
			Vector3 dir = orthographic ? t.forward : onNear - t.position;
			return new Ray(onNear, dir);
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		bool m_own;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity builds world bounds from the mesh or sprite. Here the box is centred on the
		/// transform's position and sized by its lossy scale, as if every renderer were an
		/// unrotated unit cube.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Material sharedMaterial
		{
			get { return m_shared.Length > 0 ? m_shared[0] : null; }
			set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_own = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_shared.Clone(); } set { m_shared = (Material[])(value ?? new Material[0]).Clone(); m_own = false; } }
		// Like Unity, reading material(s) gives this renderer its own copies of the shared materials.
		public Material material { get { return materials.Length > 0 ? m_shared[0] : null; } set { sharedMaterial = value; m_own = true; } }
		public Material[] materials
		{
			get
			{
				if (!m_own)
				{
					for (int i = 0; i < m_shared.Length; i++) if (m_shared[i] != null) m_shared[i] = Object.Instantiate(m_shared[i]);
					m_own = true;
				}
				return (Material[])m_shared.Clone();
			}
			set { sharedMaterials = value; m_own = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_pos = new Vector3[0];
		public int positionCount { get { return m_pos.Length; } set { Array.Resize(ref m_pos, Math.Max(0, value)); } }
		public void SetPosition(int index, Vector3 position) { m_pos[index] = position; }
		public Vector3 GetPosition(int index) { return m_pos[index]; }
		public void SetPositions(Vector3[] positions) { m_pos = (Vector3[])positions.Clone(); }
	}
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public sealed class Mesh : Object { }

	public sealed class Shader : Object
	{
		Shader() { }
		/// <summary>
		/// Unity returns null for a shader name it does not know. This stub always returns a new
		/// shader carrying the name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { m_name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; m_name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; m_name = source.m_name; m_props = new Dictionary<string, object>(source.m_props); }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string n, T def) { return m_props.TryGetValue(n, out object v) && v is T t ? t : def; }
		/// <summary>
		/// Unity answers from the shader's declared properties. Here a name counts only once it has
		/// been set, except _Color, which always counts and reads as white until set.
		/// </summary>
		public bool HasProperty(string name) { return m_props.ContainsKey(name) || name == "_Color"; }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : default); }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		internal int m_w, m_h;
		internal Color32[] m_px;
		internal Texture(int w, int h) { m_w = w; m_h = h; m_px = new Color32[w * h]; }
		public virtual int width { get { return m_w; } }
		public virtual int height { get { return m_h; } }
		internal void Fill(Color c) { Array.Fill(m_px, (Color32)c); }
	}

	public sealed class Texture2D : Texture
	{
		readonly TextureFormat m_format;
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height) { m_format = textureFormat; }
		/// <summary>
		/// This stub drops out-of-range coordinates. Unity clamps or repeats them according to the
		/// texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_w && y < m_h) m_px[y * m_w + x] = color; }
		/// <summary>
		/// The body is empty because SetPixel already writes the pixel array that ReadPixels, Blit
		/// and EncodeToPNG read, so nothing needs uploading.
		/// </summary>
		public void Apply() { }
		// Copies from RenderTexture.active; the screen (no active target) reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					Color32 c = rt != null && sx < rt.m_w && sy < rt.m_h && sx >= 0 && sy >= 0 ? rt.m_px[sy * rt.m_w + sx] : new Color32(0, 0, 0, 255);
					SetPixel(destX + x, destY + y, c);
				}
		}
		public byte[] EncodeToPNG()
		{
			bool rgb = m_format == TextureFormat.RGB24;
			int bpp = rgb ? 3 : 4;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + m_w * bpp];
				for (int y = m_h - 1; y >= 0; y--)
				{
					for (int x = 0; x < m_w; x++)
					{
						Color32 c = m_px[y * m_w + x];
						int o = 1 + x * bpp;
						row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
						if (!rgb) row[o + 3] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var hdr = new byte[13];
			BE(hdr, 0, (uint)m_w); BE(hdr, 4, (uint)m_h);
			hdr[8] = 8; hdr[9] = (byte)(rgb ? 2 : 6);
			Chunk(png, "IHDR", hdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var buf = new byte[data.Length + 12];
			BE(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buf, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= buf[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BE(buf, 8 + data.Length, ~crc);
			s.Write(buf, 0, buf.Length);
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) : base(width, height) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height) { }
		/// <summary>
		/// Unity frees the texture's memory on Release. In this stub both calls leave the pixels in
		/// place, and the constructors above drop the depth and format arguments.
		/// </summary>
		public void Release() { }
		public void DiscardContents() { }
	}

	public static class Graphics
	{
		// Copies source pixels into dest (nearest sampling when sizes differ); a null dest is the screen.
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			// The material is ignored in this stub, so no shader runs. Unity draws the source
			// through mat into the destination.
			if (source == null || dest == null) return;
			for (int y = 0; y < dest.m_h; y++)
				for (int x = 0; x < dest.m_w; x++)
					dest.m_px[y * dest.m_w + x] = source.m_px[(y * source.m_h / dest.m_h) * source.m_w + x * source.m_w / dest.m_w];
		}
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<string, object> m_params = new Dictionary<string, object>();
		/// <summary>
		/// Parameters are only stored. No state machine runs in this stub and nothing reads them
		/// back.
		/// </summary>
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void SetTrigger(string name) { m_params[name] = true; }
		public void ResetTrigger(string name) { m_params[name] = false; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// Colliders only answer Physics.Raycast (no simulation).
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		internal virtual float Hit(Ray r) { return -1f; }
	}
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override float Hit(Ray r)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(r.origin), d = t.InverseTransformPoint(r.origin + r.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			// Because near starts at 0, a ray that begins inside the box hits at distance 0.
			// Unity's raycasts do not detect a collider the ray starts inside.
			float near = 0f, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return -1f; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far ? near : -1f;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		/// <summary>
		/// No layers are checked in this stub, whereas Unity's default mask skips the Ignore
		/// Raycast layer. Only BoxCollider overrides Hit, so other colliders never report a hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool any = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float d = c.enabled ? c.Hit(ray) : -1f;
				if (d < 0f || d > maxDistance || (any && d >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
				any = true;
			}
			return any;
		}
	}
}
