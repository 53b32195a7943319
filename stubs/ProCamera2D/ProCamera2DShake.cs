// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): ProCamera2DShake, the camera shake extension.
// A shake jolts the camera by up to the preset's strength each frame for the preset's duration, then puts it
// back.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DShake : MonoBehaviour
	{
		private static ProCamera2DShake s_instance;

		public List<ShakePreset> ShakePresets = new List<ShakePreset>();

		private Vector3 _restPosition;
		private Vector2 _strength;
		private float _timeLeft;

		/// <summary>The shake extension that woke last; null when the scene has none.</summary>
		public static ProCamera2DShake Instance
		{
			get { return s_instance; }
		}

		private void Awake()
		{
			s_instance = this;
		}

		/// <summary>A shake started during another replaces it and keeps the first rest position.</summary>
		public void Shake(ShakePreset preset)
		{
			if (_timeLeft <= 0f)
			{
				_restPosition = transform.localPosition;
			}
			_strength = preset.Strength;
			_timeLeft = preset.Duration;
		}

		private void Update()
		{
			if (_timeLeft <= 0f)
			{
				return;
			}
			_timeLeft -= Time.deltaTime;
			Vector3 offset = _timeLeft > 0f ? new Vector3(Random.Range(-_strength.x, _strength.x), Random.Range(-_strength.y, _strength.y), 0f) : Vector3.zero;
			transform.localPosition = _restPosition + offset;
		}
	}

	/// <summary>How hard (in world units) and how long (in seconds) a shake is.</summary>
	public class ShakePreset : ScriptableObject
	{
		public Vector2 Strength;
		public float Duration;
	}
}
