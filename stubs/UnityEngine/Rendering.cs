// Stand-in for the Unity engine: rendering, sound, particle and animation components; they keep what they are told and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 }

	public enum FilterMode { Point, Bilinear }

	public enum TextureWrapMode { Repeat, Clamp }

	public class Shader : Object
	{
		/// <summary>
		/// Any name yields a new Shader with that name, where Unity returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		internal Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}

		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }

		public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }

		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }

		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class RenderTexture : Texture
	{
		bool created = true;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp) { temp.Release(); }

		public bool IsCreated() { return created; }

		public void Release() { created = false; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Copies nothing, where Unity draws source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public class Sprite : Object
	{
		public Rect rect = new Rect(0f, 0f, 100f, 100f);

		public Rect textureRect { get { return rect; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public abstract class Renderer : Component
	{
		[SerializeField] internal bool enabledValue = true;
		public Material sharedMaterial = new Material(null);
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class ParticleRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public bool enableEmission = true;
		public bool isPlaying;

		public void Play() { isPlaying = true; }

		public void Play(bool withChildren) { isPlaying = true; }

		public void Clear() { }

		/// <summary>
		/// Reports only whether Play was called, since nothing in this class clears isPlaying;
		/// Unity's IsAlive turns false once the particles have died.
		/// </summary>
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize * 2f;
			float w = h * Screen.width * rect.width / (Screen.height * rect.height);
			Vector3 local = new Vector3((position.x / Screen.width - rect.x) / rect.width * w - w / 2f, (position.y / Screen.height - rect.y) / rect.height * h - h / 2f, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying;

		public bool Play()
		{
			isPlaying = true;
			return true;
		}

		public void Stop() { isPlaying = false; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		internal bool playback;
		internal List<string> triggers = new List<string>();

		public void StartPlayback() { playback = true; }

		public void StopPlayback() { playback = false; }

		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pan;
		public float volume = 1f;
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true until Stop, as no sound plays; in Unity it turns false when a clip
		/// that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }
	}
}
