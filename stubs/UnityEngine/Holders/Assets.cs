// A stand-in for the Unity engine: assets as plain holders (no textures, meshes, shaders or sound data are loaded).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		internal Renderer owner;

		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		public Vector2 mainTextureOffset;

		public Material() { }

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			properties = new Dictionary<string, object>(source.properties);
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}

		/// <summary>
		/// True only for names already set through SetTexture or SetColor, unlike Unity, which asks
		/// the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) => properties.ContainsKey(propertyName);
		public void SetTexture(string propertyName, Texture texture) => properties[propertyName] = texture;
		public void SetColor(string propertyName, Color color) => properties[propertyName] = color;
	}

	public class Shader : Object
	{
		public static void WarmupAllShaders() { }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	// No renderer stands behind the stand-in: a read-back texture holds no pixels.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		public bool isCubemap, useMipMap, generateMips = true;

		public RenderTexture(int width, int height, int depth) { }

		/// <summary>
		/// Always true in this stub, where Unity's can return false when the texture cannot be
		/// made.
		/// </summary>
		public bool Create() => true;
		public void Release() { }
	}

	public class Mesh : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}
}
