// Stand-in for Unity's engine: the built-in components the game uses, doing just what it needs.
using System;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>
	/// Every clip lasts half a second.
	/// </summary>
	public class Animation : Component
	{
		public const float ClipLength = 0.5f;
		string clip;
		float startTime;

		public void Play(string animation)
		{
			clip = animation;
			startTime = Time.time;
		}

		public bool IsPlaying(string name)
		{
			return clip == name && Time.time < startTime + ClipLength;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class BoxCollider2D : Component
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("sound " + clip.name);
		}
	}

	/// <summary>
	/// One burst of particles when the object starts, all gone after a fixed lifetime.
	/// </summary>
	public class ParticleSystem : MonoBehaviour
	{
		public const int Burst = 12;
		public const float Lifetime = 0.5f;
		float startTime = -1;

		void Start()
		{
			startTime = Time.time;
		}

		public int particleCount
		{
			get { return startTime >= 0 && Time.time < startTime + Lifetime ? Burst : 0; }
		}
	}
}
