// Stand-in for Unity's Texture, Texture2D and RenderTexture (UnityEngine), written from the game's callers.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine {

public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

public class Texture : Object {
	internal Color[] pixels;
	public int width { get; protected set; }
	public int height { get; protected set; }
	internal Texture(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
}

public class RenderTexture : Texture {
	public static RenderTexture active { get; set; }
	public int depth { get; }
	public RenderTexture(int width, int height, int depth) : base(width, height) { this.depth = depth; }
	/// <summary>
	/// Release frees nothing in this stub, unlike Unity, which releases the texture's GPU memory.
	/// </summary>
	public void Release() { }
	internal void Fill(Color c) { Array.Fill(pixels, c); }
}

public class Texture2D : Texture {
	public TextureFormat format { get; }
	public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
	public Texture2D(int width, int height, TextureFormat format, bool mipmap) : base(width, height) {
		this.format = format;
		Array.Fill(pixels, new Color(0.804f, 0.804f, 0.804f, 0.804f));
	}

	public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
	public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
	/// <summary>
	/// Apply does nothing here, because the pixels never leave this array, while Unity uploads them
	/// to the GPU.
	/// </summary>
	public void Apply() { }

	// copies the rectangle of the active render target (or a black screen) to (destX, destY)
	public void ReadPixels(Rect source, int destX, int destY) {
		RenderTexture src = RenderTexture.active;
		int sw = src?.width ?? Screen.width, sh = src?.height ?? Screen.height;
		for (int y = 0; y < (int)source.height; y++)
			for (int x = 0; x < (int)source.width; x++) {
				int sx = (int)source.x + x, sy = (int)source.y + y;
				if (sx < 0 || sy < 0 || sx >= sw || sy >= sh) continue;
				// With no active render target, black is written here, while Unity reads the
				// screen's pixels.
				SetPixel(destX + x, destY + y, src != null ? src.pixels[sy * sw + sx] : Color.black);
			}
	}

	public byte[] EncodeToPNG() => Encode(png: true);
	public byte[] EncodeToJPG() => EncodeToJPG(75);
	public byte[] EncodeToJPG(int quality) => Encode(png: false, quality);

	byte[] Encode(bool png, int quality = 75) {
		bool alpha = png && format != TextureFormat.RGB24;
		int n = alpha ? 4 : 3;
		byte[] data = new byte[width * height * n];
		// Unity's rows go bottom-up, image rows top-down
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++) {
				Color c = pixels[(height - 1 - y) * width + x];
				int i = (y * width + x) * n;
				data[i] = B(c.r); data[i + 1] = B(c.g); data[i + 2] = B(c.b);
				if (alpha) data[i + 3] = B(c.a);
			}
		var stream = new MemoryStream();
		var writer = new ImageWriter();
		ColorComponents cc = alpha ? ColorComponents.RedGreenBlueAlpha : ColorComponents.RedGreenBlue;
		if (png) writer.WritePng(data, width, height, cc, stream);
		else writer.WriteJpg(data, width, height, cc, stream, quality);
		return stream.ToArray();
	}
	static byte B(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
}

}
