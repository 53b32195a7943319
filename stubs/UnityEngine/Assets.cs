// Stand-in for the Unity engine (UnityEngine): assets — ScriptableObject, TextAsset, Sprite, AudioClip, Texture,
// Texture2D, Material, Shader — and Resources.Load, which reads text assets from Resources/ beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			InitSerializedFields(instance, 0);
			instance.name = "";
			return instance;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		public TextAsset() : this(new byte[0])
		{
		}

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd(); }
		}

		public byte[] bytes
		{
			get { return _bytes; }
		}
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public sealed class Texture2D : Texture
	{
		private Color[] _pixels;

		public Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		// Row by row from the bottom, as Unity returns them; a blank texture is transparent black.
		public Color[] GetPixels()
		{
			if (_pixels == null)
			{
				_pixels = new Color[width * height];
			}
			return (Color[])_pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != width * height)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			_pixels = (Color[])colors.Clone();
		}

		/// <summary>
		/// Empty here. In Unity, Apply uploads the pixels set so far to the GPU; here GetPixels and
		/// EncodeToPNG read them straight away.
		/// </summary>
		public void Apply()
		{
		}

		// An 8-bit RGBA PNG of the pixels (top row first, as PNG stores them).
		public byte[] EncodeToPNG()
		{
			Color[] pixels = GetPixels();
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			var compressed = new MemoryStream();
			using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				raw.WriteTo(zlib);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream png, string type, byte[] data)
		{
			var buffer = new byte[4];
			WriteBigEndian(buffer, 0, (uint)data.Length);
			png.Write(buffer, 0, 4);
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			png.Write(typeAndData, 0, typeAndData.Length);
			WriteBigEndian(buffer, 0, Crc32(typeAndData));
			png.Write(buffer, 0, 4);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return ~crc;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity's Shader.Find returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	// Keeps the values set on it.
	public class Material : Object
	{
		private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		private readonly HashSet<string> _keywords = new HashSet<string>();

		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public void SetColor(string name, Color value) { _properties[name] = value; }
		public void SetFloat(string name, float value) { _properties[name] = value; }
		public void SetTexture(string name, Texture value) { _properties[name] = value; }
		public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
	}

	public static class Resources
	{
		/// <summary>
		/// Only these four extensions are searched; Unity also loads other text files, such as
		/// .csv, as TextAssets.
		/// </summary>
		private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml" };
		private static readonly Dictionary<(string, Type), Object> _placeholders = new Dictionary<(string, Type), Object>();

		// A text asset read from Resources/<path>.json/.txt/.bytes/.xml beside the program, or null.
		public static Object Load(string path)
		{
			return LoadTextAsset(path);
		}

		// A TextAsset as Load(path); any other asset type is a blank placeholder (the same one for each path),
		// a prefab a GameObject made by EngineLoop.NewPrefab.
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object))
			{
				return (T)(Object)LoadTextAsset(path);
			}
			Object placeholder;
			// Unity returns null when nothing is at the path. Here every type other than a text
			// asset gives an object, cached per path and type and made again when the cached one
			// compares equal to null.
			if (!_placeholders.TryGetValue((path, typeof(T)), out placeholder) || placeholder == null)
			{
				if (typeof(T) == typeof(GameObject))
				{
					placeholder = EngineLoop.NewPrefab(Path.GetFileName(path));
				}
				else
				{
					placeholder = (Object)Activator.CreateInstance(typeof(T), true);
					placeholder.name = Path.GetFileName(path);
				}
				_placeholders[(path, typeof(T))] = placeholder;
			}
			return (T)placeholder;
		}

		private static TextAsset LoadTextAsset(string path)
		{
			foreach (string extension in TextExtensions)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (File.Exists(file))
				{
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			}
			return null;
		}
	}
}
