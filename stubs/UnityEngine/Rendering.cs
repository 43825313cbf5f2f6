// Stand-in for Unity's renderers, meshes, materials and shaders (Unity is not present): plain holders of what is set; a renderer's
// material is its own copy made on first use, and bounds come from the mesh's vertices.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		Material[] mats = new Material[0];
		[NonSerialized] internal MaterialPropertyBlock propertyBlock;

		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); } }
		// A renderer with no material gets a blank one, as missing art does.
		public Material material {
			get {
				if (mats.Length == 0) mats = new Material[] { new Material() };
				return Own(0);
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials {
			get { for (int i = 0; i < mats.Length; i++) Own(i); return sharedMaterials; }
			set { sharedMaterials = value; }
		}
		Material Own(int i) {
			if (mats[i] != null && mats[i].owner != this) {
				mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
				mats[i].owner = this;
			}
			return mats[i];
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) { propertyBlock = properties; }

		public Bounds bounds {
			get {
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter == null ? null : filter.sharedMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				return Physics.WorldBounds(transform, mesh.bounds.center, mesh.bounds.size);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh {
			get {
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (sharedMesh.owner != this) sharedMesh = Instantiate(sharedMesh);
				sharedMesh.owner = this;
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public sealed class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		[NonSerialized] internal MeshFilter owner;
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }

		void RecalculateBounds() {
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
		internal override Object CloneAsset() { Mesh m = (Mesh)base.CloneAsset(); m.owner = null; return m; }
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public bool isSupported { get { return true; } }

		public static Shader Find(string name) {
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object {
		public Shader shader;
		public int renderQueue = -1;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		[NonSerialized] internal Renderer owner;

		internal Material() { name = "Default-Material"; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			CopyProperties(source);
		}
		void CopyProperties(Material source) {
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.CopyProperties(this); m.owner = null; return m; }

		// A colour never set reads white, the colour of a blank material.
		public Color color { get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 o; return offsets.TryGetValue(propertyName, out o) ? o : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public bool SetPass(int pass) { return true; }
	}

	public sealed class MaterialPropertyBlock {
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void AddColor(string name, Color value) { colors[name] = value; }
	}

	public sealed class TextMesh : Component {
		public string text = "";
	}

	public sealed class Light : Behaviour { }

	public sealed class Skybox : Behaviour {
		public Material material;
	}

	public static class RenderSettings {
		public static bool fog;
		public static Material skybox;
	}

	// Drawing calls draw nothing here.
	public static class GL {
		public const int QUADS = 7;
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
