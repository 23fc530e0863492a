// Stand-in for Unity's engine (UnityEngine): built-in components that only keep state (camera, animation, renderer, audio, particles, light).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public bool enabled { get; set; }
		// no clips here: every clip lasts one second
		public float length { get; internal set; } = 1f;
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
		/// <summary>
		/// Any name plays here and the call always returns true, while Unity returns false when the
		/// component has no clip of that name.
		/// </summary>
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
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Sample immediately applies the current
		/// animation states to the object.
		/// </summary>
		public void Sample() { }
	}

	public class Animator : Behaviour
	{
		public string currentState { get; private set; }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => currentState = stateName;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value; }
		public void SetColor(string name, Color value) => m_Colors[name] = value;
	}

	public class Renderer : Component
	{
		Material m_Material;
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

	public class AudioSource : Behaviour
	{
	}

	public class Light : Behaviour
	{
	}

	public sealed class ParticleSystem : Component
	{
		MinMaxCurve m_VelocityX, m_VelocityY;
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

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
		}
	}
}
