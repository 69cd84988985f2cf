// Stand-in for UnityEngine rendering types (engine): textures, materials, meshes and renderers that hold values; nothing draws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Bilinear = 1 }

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		// Reads the size from a PNG or JPEG header; pixels are not decoded (nothing draws).
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || !ImageSize(data, out int w, out int h))
			{
				m_Width = m_Height = 8;
				return false;
			}
			m_Width = w;
			m_Height = h;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		/// <summary>
		/// This stub does nothing here, while Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// This stub gives a new Shader carrying the name for any name, while Unity gives null when
		/// no shader of that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
			name = source.name;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture(string propertyName, Texture value) { m_Properties[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return m_Properties.TryGetValue(propertyName, out object v) ? v as Texture : null; }
	}

	public struct BoneWeight
	{
		public float weight0;
		public int boneIndex0;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = Array.Empty<Vector3>();

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : Array.Empty<Vector3>(); RecalculateBounds(); }
		}

		/// <summary>
		/// These arrays are stored and handed back by reference, while Unity copies them on every
		/// get and set, as vertices does here.
		/// </summary>
		public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
		public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
		public int[] triangles { get; set; } = Array.Empty<int>();
		public BoneWeight[] boneWeights { get; set; } = Array.Empty<BoneWeight>();
		public Matrix4x4[] bindposes { get; set; } = Array.Empty<Matrix4x4>();
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		// The filter's mesh (a new empty one when none is set).
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh();
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = Array.Empty<Material>();
		bool m_Instanced;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
				m_Instanced = false;
			}
		}

		// Reading `material` gives this renderer its own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null) return null;
				MakeInstances();
				return m_Materials[0];
			}
			set { sharedMaterial = value; m_Instanced = true; }
		}

		void MakeInstances()
		{
			if (m_Instanced) return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
			m_Instanced = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = Array.Empty<Transform>();
	}

}
