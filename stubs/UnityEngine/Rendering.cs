// Stand-in for Unity's rendering types. Nothing is drawn: meshes keep their geometry (so bounds,
// colliders and combining work), materials keep the values set on them, cameras project screen points
// into rays, and GL, Graphics and Gizmos calls do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		int[] m_Triangles = new int[0];

		// Arrays are handed out and taken in as copies, as Unity does.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public Bounds bounds { get; set; }

		public void MarkDynamic() { }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_Normals = n;
		}

		// The meshes' vertices are moved by their matrices into one mesh.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
					continue;
				int offset = verts.Count;
				foreach (Vector3 v in ci.mesh.m_Vertices)
					verts.Add(ci.transform.MultiplyPoint3x4(v));
				foreach (int t in ci.mesh.m_Triangles)
					tris.Add(t + offset);
			}
			vertices = verts.ToArray();
			triangles = tris.ToArray();
			RecalculateNormals();
		}

		internal override Object CopyAsset()
		{
			Mesh copy = (Mesh)base.CopyAsset();
			copy.name = name + " Instance";
			return copy;
		}

		// The engine's built-in unit cube: 24 vertices, four a face, with both uv sets.
		internal static Mesh Cube()
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int> t = new List<int>();
			Vector3[] axes = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
			foreach (Vector3 n in axes)
			{
				Vector3 a = Mathf.Abs(n.y) > 0.5f ? Vector3.forward : Vector3.up;
				Vector3 b = Vector3.Cross(n, a);
				int s = v.Count;
				v.Add((n - a - b) * 0.5f); v.Add((n + a - b) * 0.5f); v.Add((n + a + b) * 0.5f); v.Add((n - a + b) * 0.5f);
				uv.Add(new Vector2(0, 0)); uv.Add(new Vector2(0, 1)); uv.Add(new Vector2(1, 1)); uv.Add(new Vector2(1, 0));
				t.AddRange(new[] { s, s + 1, s + 2, s, s + 2, s + 3 });
			}
			Mesh mesh = new Mesh { name = "Cube", vertices = v.ToArray(), uv = uv.ToArray(), uv2 = uv.ToArray(), triangles = t.ToArray() };
			mesh.RecalculateNormals();
			return mesh;
		}

		internal static Mesh Quad()
		{
			Mesh mesh = new Mesh
			{
				name = "Quad",
				vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0) },
				uv = new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1) },
				triangles = new[] { 0, 1, 2, 1, 0, 3 }
			};
			mesh.uv2 = mesh.uv;
			mesh.RecalculateNormals();
			return mesh;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		[NonSerialized] bool instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; instanced = false; } }

		// The first read makes this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!instanced && m_Mesh != null)
					m_Mesh = (Mesh)m_Mesh.CopyAsset();
				instanced = true;
				return m_Mesh;
			}
			set { m_Mesh = value; instanced = true; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[NonSerialized] bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool castShadows { get; set; } = true;

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

		// The first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced)
					m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null);
				instanced = true;
				return m_Material;
			}
			set { m_Material = value; instanced = false; }
		}

		// The world box of the mesh, or a point at the object without one.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return Physics.WorldBox(transform, filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds());
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
	}

	public class Texture : Object { }

	public enum TextureFormat { RGB24 = 3 }

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public enum RenderTextureFormat { ARGB32 = 0, ARGBFloat = 2 }

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }
		public int height { get; private set; }
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			values = new Dictionary<string, object>(source.values);
			renderQueue = source.renderQueue;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		T Get<T>(string name, T fallback)
		{
			object value;
			return values.TryGetValue(name, out value) ? (T)value : fallback;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { values["_MainTex"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST", Vector2.one); } set { values["_MainTex_ST"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { values["_MainTex_Offset"] = value; } }

		public Color GetColor(string name) { return Get(name, Color.white); }

		public void SetColor(string name, Color value) { values[name] = value; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }

		public bool SetPass(int pass) { return true; }

		internal override Object CopyAsset() { return new Material(this); }
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public const int TRIANGLES = 4, LINES = 1, QUADS = 7;

		public static bool wireframe { get; set; }

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 mat) { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class QualitySettings
	{
		public static int pixelLightCount { get; set; } = 4;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.objects)
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled && go.activeInHierarchy && go.tag == "MainCamera")
						return cam;
				}
				return null;
			}
		}

		// A perspective ray from the near plane through a pixel.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (position.x / Screen.width * 2f - 1f) * tan * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * tan;
			Vector3 local = new Vector3(x, y, 1f);
			Vector3 dir = transform.TransformDirection(local);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near and far planes, each facing into the view.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			float tan = Mathf.Sin(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 pos = t.position, fwd = t.forward, right = t.right, up = t.up;
			Vector3 l = (fwd - right * tan * camera.aspect).normalized, r = (fwd + right * tan * camera.aspect).normalized;
			Vector3 b = (fwd - up * tan).normalized, u = (fwd + up * tan).normalized;
			return new[]
			{
				new Plane(Vector3.Cross(up, l), pos),
				new Plane(Vector3.Cross(r, up), pos),
				new Plane(Vector3.Cross(b, right), pos),
				new Plane(Vector3.Cross(right, u), pos),
				new Plane(fwd, pos + fwd * camera.nearClipPlane),
				new Plane(-fwd, pos + fwd * camera.farClipPlane)
			};
		}

		// False only when the whole box lies behind one plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal, c = bounds.center, e = bounds.extents;
				float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
				if (p.GetDistanceToPoint(c) + reach < 0f)
					return false;
			}
			return true;
		}
	}

	public enum TextAlignment { Left, Center, Right }

	public sealed class Font : Object { }

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
		public bool richText { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public int fontSize { get; set; }
		public Font font { get; set; }
	}
}
