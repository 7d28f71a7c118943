// Stand-in for the Unity engine (UnityEngine): WWW, reading a local file (path or file:// URL) at once.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		byte[] data;

		public WWW(string url)
		{
			this.url = url;
			string path = url;
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				path = new Uri(url).LocalPath;
			}
			else if (url.Contains("://"))
			{
				error = "Cannot resolve destination host";
				return;
			}
			if (File.Exists(path))
			{
				data = File.ReadAllBytes(path);
			}
			else
			{
				error = "Couldn't open file " + path;
			}
		}

		public string url { get; private set; }

		// Null on success.
		public string error { get; private set; }

		public bool isDone
		{
			get { return true; }
		}

		public byte[] bytes
		{
			get { return data ?? new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// A new texture on each call, sized as the image.
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (data == null || !tex.LoadImage(data))
			{
				Debug.LogError("WWW: no image data at " + url);
			}
		}

		public void Dispose()
		{
			data = null;
		}
	}
}
