// Stand-in for Unity's textures (Unity is not present): a Texture2D holds a real pixel buffer; cube maps and render textures are
// holders, as nothing is drawn here.
using System;

namespace UnityEngine {
	public enum TextureFormat { RGB24, ARGB32 }
	public enum RenderTextureFormat { Depth }
	public enum CubemapFace { }

	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class Texture2D : Texture {
		Color[] pixels;

		internal Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			w = width;
			h = height;
			pixels = new Color[width * height];
		}
		internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels.Clone(); return t; }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void Apply() { }
		// Reads from the active render texture, which holds nothing drawn: the area becomes clear.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < w && destY + y < h) pixels[(destY + y) * w + destX + x] = new Color(0f, 0f, 0f, 0f);
		}
	}

	public sealed class Cubemap : Texture {
		public TextureFormat format { get; private set; }

		public Cubemap(int size, TextureFormat format, bool mipmap) { w = h = size; this.format = format; }
		public void SetPixels(Color[] colors, CubemapFace face, int miplevel) { }
		public void Apply(bool updateMipmaps) { }
		public void SmoothEdges() { }
	}

	public sealed class RenderTexture : Texture {
		[NonSerialized] bool created;
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public bool Create() { return created = true; }
		public bool IsCreated() { return created; }
		public void DiscardContents() { }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
}
