// Stand-in for Unity's look: renderers, materials, shaders, textures, particles and Animator (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;
		public Bounds bounds { get; set; }

		// As Unity: the first use of material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (!ownMaterial) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		Shader() { }
		public bool isSupported { get { return true; } }
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || shader == null) shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class RenderTexture : Texture { }

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}

	public enum HideFlags { HideAndDontSave = 13 }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		// Nothing starts a system here, so none is playing.
		public bool isPlaying { get { return false; } }
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
	}
}
