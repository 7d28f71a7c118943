// Stand-in for the Unity engine (UnityEngine): cameras, renderers, meshes, textures, sprites, screen, animator, audio; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		// Stand-in: how many times Render() was called.
		public int RenderCount { get; private set; }

		// The first enabled camera on an active object tagged "MainCamera", or null.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Engine.FindAll<Camera>())
				{
					if (camera && camera.enabled && camera.gameObject.activeInHierarchy && camera.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public void Render()
		{
			RenderCount++;
		}
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int vertexCount
		{
			get { return verts.Length; }
		}

		// Replaces this mesh's vertices with those of every instance, each moved by its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> all = new List<Vector3>();
			for (int i = 0; i < combine.Length; i++)
			{
				if (combine[i].mesh == null)
				{
					Debug.LogError("Combine mesh instance " + i + " is null.");
					continue;
				}
				foreach (Vector3 v in combine[i].mesh.verts)
				{
					all.Add(combine[i].transform.MultiplyPoint3x4(v));
				}
			}
			verts = all.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		static RenderTexture()
		{
			Engine.Resetting += () => active = null;
		}

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	// Pixels are kept as RGBA bytes, bottom row first (as in Unity); PNG/JPG files are top row first.
	public class Texture2D : Texture
	{
		byte[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = Math.Max(width, 1);
			this.height = Math.Max(height, 1);
			format = textureFormat;
			pixels = new byte[this.width * this.height * 4];
		}

		// Reads the screen, which is always blank (opaque black), into the pixels at destX, destY.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			if (source.x < 0 || source.y < 0 || source.x + w > Screen.width || source.y + h > Screen.height
				|| destX < 0 || destY < 0 || destX + w > width || destY + h > height)
			{
				Debug.LogError("Trying to read pixel out of bounds");
			}
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, height); y++)
			{
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, width); x++)
				{
					int i = (y * width + x) * 4;
					pixels[i] = 0;
					pixels[i + 1] = 0;
					pixels[i + 2] = 0;
					pixels[i + 3] = 255;
				}
			}
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			int comp = format == TextureFormat.RGB24 ? 3 : 4;
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng(Rows(comp), width, height, (StbImageWriteSharp.ColorComponents)comp, stream);
			return stream.ToArray();
		}

		public byte[] EncodeToJPG(int quality)
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WriteJpg(Rows(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
			return stream.ToArray();
		}

		// Loads a PNG or JPG; the texture takes the image's size. False (texture unchanged) when it is not one.
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			if (image == null || image.Data == null)
			{
				return false;
			}
			width = image.Width;
			height = image.Height;
			format = TextureFormat.RGBA32;
			pixels = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				Array.Copy(image.Data, (height - 1 - y) * width * 4, pixels, y * width * 4, width * 4);
			}
			return true;
		}

		// The pixels top row first with comp (3 or 4) bytes each.
		byte[] Rows(int comp)
		{
			byte[] rows = new byte[width * height * comp];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int s = (y * width + x) * 4;
					int d = ((height - 1 - y) * width + x) * comp;
					for (int c = 0; c < comp; c++)
					{
						rows[d + c] = pixels[s + c];
					}
				}
			}
			return rows;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Rect textureRect { get; private set; }
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.textureRect = rect;
			return sprite;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class ScreenCapture
	{
		// Writes a blank (opaque black) PNG of the screen's size; a relative name goes under persistentDataPath.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			MemoryStream stream = new MemoryStream();
			byte[] black = new byte[Screen.width * Screen.height * 3];
			new ImageWriter().WritePng(black, Screen.width, Screen.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
			File.WriteAllBytes(path, stream.ToArray());
		}
	}

	public class Animator : Behaviour
	{
		// Replaced on each change, so an Instantiate copy (fields copied shallow) keeps its own values.
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		// Stand-in: the state last passed to Play, or null.
		public string LastState { get; private set; }

		public void SetBool(string name, bool value)
		{
			Dictionary<string, bool> copy = new Dictionary<string, bool>(bools);
			copy[name] = value;
			bools = copy;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void Play(string stateName)
		{
			LastState = stateName;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake;
		public float pitch = 1f;
		float m_Volume = 1f;

		bool playing;
		bool stopped;

		// A playOnAwake source (stand-in default false) plays while active and enabled until stopped.
		public bool isPlaying
		{
			get { return Live() && (playing || (playOnAwake && !stopped)); }
		}

		// Stand-in: how many times Play or PlayOneShot started a sound.
		public int PlayCount { get; private set; }

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public void Play()
		{
			if (CanPlay())
			{
				playing = true;
				PlayCount++;
			}
		}

		public void Stop()
		{
			playing = false;
			stopped = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (CanPlay())
			{
				playing = true;
				PlayCount++;
			}
		}

		bool CanPlay()
		{
			if (Live())
			{
				return true;
			}
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		bool Live()
		{
			return enabled && gameObject != null && gameObject.activeInHierarchy;
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;

		static AudioListener()
		{
			Engine.Resetting += () => pause = false;
		}
	}
}
