// Stand-in for the Unity engine: assets and parts that only hold state (TextAsset, Texture2D, Sprite, Material, renderers, TextMesh, Screen).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string content;
		public TextAsset(string text) { content = text; }
		public string text => content;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { if (source != null) { colors = new Dictionary<string, Color>(source.colors); name = source.name; } }
		public bool HasProperty(string name) => true;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
		public void SetColor(string name, Color c) => colors[name] = c;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public Material sharedMaterial;
		public Material material
		{
			get { if (own == null) { own = new Material(sharedMaterial); sharedMaterial = own; } return own; }
			set { own = value; sharedMaterial = value; }
		}
		[NonSerialized] Material own;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}
}
