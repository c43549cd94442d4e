// Engine stand-in (not the engine): blank art and sound, the attributes the scripts carry, and the Android device calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Clips keep a name and length, textures a size, forms their binary fields by name, and the
	/// Android classes answer just the calls leading to the display's density.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }

		// A blank clip: only its length counts.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		// Nothing is heard: the source only keeps its clip and settings.
		public void Play() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string contents) { name = contents; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial;
		bool instanced;

		// The renderer's own copy of its material, made on first use.
		public Material material {
			get {
				if (!instanced) sharedMaterial = sharedMaterial == null ? new Material("Default") : new Material(sharedMaterial);
				instanced = true;
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				instanced = true;
			}
		}
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Light : Behaviour { }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// A blank (transparent) image of the texture's size.
		public byte[] EncodeToPNG()
		{
			var ms = new MemoryStream();
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			Chunk(ms, "IHDR", header);
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(new byte[(width * 4 + 1) * height], 0, (width * 4 + 1) * height);
			Chunk(ms, "IDAT", pixels.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BigEndian(b, 8 + data.Length, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class WWWForm
	{
		public readonly Dictionary<string, byte[]> binaryData = new Dictionary<string, byte[]>();
		/// <summary>
		/// fileName is dropped and a repeated field replaces the earlier data, whereas Unity's form
		/// sends each call as its own part under that file name.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { binaryData[fieldName] = contents; }
	}

	public class ExecuteInEditMode : Attribute { }
	public class SerializeField : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// The type is dropped and AddComponent never checks it, so unlike Unity the required component
	/// is not added.
	/// </summary>
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	// The device: the display metrics' density is Screen.dpi / 160.
	public class AndroidJavaObject
	{
		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Get<T>(string field) { return (T)fields[field]; }

		public T Call<T>(string method, params object[] args)
		{
			if (method == "getWindowManager") return (T)(object)new AndroidJavaObject("android.view.WindowManager");
			if (method == "getDefaultDisplay") return (T)(object)new AndroidJavaObject("android.view.Display");
			throw new MissingMethodException(className, method);
		}

		public void Call(string method, params object[] args)
		{
			if (method != "getMetrics") throw new MissingMethodException(className, method);
			((AndroidJavaObject)args[0]).fields["density"] = Screen.dpi / 160;
		}

		public T GetStatic<T>(string field)
		{
			if (field != "currentActivity") throw new MissingFieldException(className, field);
			return (T)(object)new AndroidJavaObject("android.app.Activity");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
