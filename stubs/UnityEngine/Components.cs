// Stand-in for Unity's engine (UnityEngine): built-in components that only keep state (camera, animation, renderer, audio, particles, light).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		// the first enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindAll(typeof(Camera)))
					if (o is Camera c && c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		// no clips here: every clip lasts one second
		public float length { get; internal set; } = 1f;
		public float normalizedTime { get => time / length; set => time = value * length; }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;

		// a state for any clip name
		public AnimationState this[string name]
		{
			get
			{
				if (!m_States.TryGetValue(name, out AnimationState s)) m_States[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool playAutomatically { get; set; } = true;
		public bool Play() => m_Playing != null;
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			s.enabled = true;
			s.time = 0f;
			m_Playing = animation;
			return true;
		}
		public void Stop()
		{
			foreach (AnimationState s in m_States.Values) { s.enabled = false; s.time = 0f; }
			m_Playing = null;
		}
		public void Sample() { }
		public bool isPlaying => m_Playing != null;
		public bool IsPlaying(string name) => m_Playing == name;
	}

	public class Animator : Behaviour
	{
		public string currentState { get; private set; }
		public float speed { get; set; } = 1f;
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => currentState = stateName;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) => m_Colors[name] = value;
		public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
	}

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		// its own copy of the shared material, as Unity
		public Material material
		{
			get
			{
				if (m_Material == null) m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return m_Material;
			}
			set => m_Material = value;
		}
	}
	public class MeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		MinMaxCurve m_VelocityX, m_VelocityY, m_VelocityZ;
		bool m_VelocityEnabled;
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		// a struct in Unity that writes through to its system
		public struct VelocityOverLifetimeModule
		{
			readonly ParticleSystem m_System;
			internal VelocityOverLifetimeModule(ParticleSystem system) { m_System = system; }
			public MinMaxCurve x { get => m_System.m_VelocityX; set => m_System.m_VelocityX = value; }
			public MinMaxCurve y { get => m_System.m_VelocityY; set => m_System.m_VelocityY = value; }
			public MinMaxCurve z { get => m_System.m_VelocityZ; set => m_System.m_VelocityZ = value; }
			public bool enabled { get => m_System.m_VelocityEnabled; set => m_System.m_VelocityEnabled = value; }
		}
	}
}
