// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat and Sprite (Unity engine). A Texture2D
// keeps a pixel buffer (row 0 at the bottom, as in Unity); nothing is rendered, so ReadPixels reads a
// blank (opaque black) screen. EncodeToPNG writes a real PNG of the buffer.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public class Sprite : Object { }

	public class Texture : Object
	{
		[SerializeField] private int _width;
		[SerializeField] private int _height;

		public int width
		{
			get => _width;
			set => _width = value;
		}

		public int height
		{
			get => _height;
			set => _height = value;
		}
	}

	public class Texture2D : Texture
	{
		[NonSerialized] private Color[] _pixels;

		// For the engine's loaders (blank art: 0 x 0).
		internal Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		private Color[] Pixels => _pixels ?? (_pixels = new Color[width * height]);

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != width * height)
				throw new ArgumentException("SetPixels: array size does not match the texture size");
			Array.Copy(colors, Pixels, colors.Length);
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
			return true;
		}

		// Copies a screen area into the texture: nothing is drawn, so the screen is opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height && destY + j < height; j++)
				for (int i = 0; i < (int)source.width && destX + i < width; i++)
					Pixels[(destY + j) * width + destX + i] = Color.black;
		}

		// Uploads to the graphics card in Unity: nothing to do here.
		public void Apply() { }

		// RGBA, 8 bits a channel, top row first.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int row = height - 1; row >= 0; row--)
			{
				raw.WriteByte(0);
				for (int i = 0; i < width; i++)
				{
					Color32 c = Pixels[row * width + i];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				raw.WriteTo(z);

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new byte[13];
			PutInt(header, 0, width);
			PutInt(header, 4, height);
			header[8] = 8; // bit depth
			header[9] = 6; // colour type RGBA
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 12];
			PutInt(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
			Array.Copy(data, 0, chunk, 8, data.Length);
			PutInt(chunk, 8 + data.Length, (int)Crc32.Compute(chunk, 4, data.Length + 4));
			s.Write(chunk, 0, chunk.Length);
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}
}
