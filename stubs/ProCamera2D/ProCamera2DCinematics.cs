// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): ProCamera2DCinematics, the camera tour over a
// list of targets. Play moves the camera to each target in turn over its ease-in time, reports the target
// reached, holds for its hold time, then moves back over one second and reports the end. Zoom is not applied.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DCinematics : MonoBehaviour
	{
		public CinematicEvent OnCinematicTargetReached = new CinematicEvent();
		public UnityEvent OnCinematicFinished = new UnityEvent();

		private const float EndDuration = 1f;

		private readonly List<CinematicTarget> _cinematicTargets = new List<CinematicTarget>();
		private bool _isPlaying;
		private Vector3 _startPosition;

		/// <summary>Targets are kept after playing, so each call adds one more stop to the tour.</summary>
		public void AddCinematicTarget(Transform targetTransform, float easeInDuration = 1f, float holdDuration = 1f, float zoom = 1f)
		{
			_cinematicTargets.Add(new CinematicTarget(targetTransform, easeInDuration, holdDuration));
		}

		public void Play()
		{
			if (_isPlaying)
			{
				return;
			}
			_isPlaying = true;
			_startPosition = transform.position;
			StartCoroutine(PlayRoutine());
		}

		/// <summary>Cuts the tour short: the camera goes straight back and the end is reported.</summary>
		public void Stop()
		{
			if (!_isPlaying)
			{
				return;
			}
			StopAllCoroutines();
			StartCoroutine(EndRoutine());
		}

		private IEnumerator PlayRoutine()
		{
			for (int i = 0; i < _cinematicTargets.Count; i++)
			{
				CinematicTarget target = _cinematicTargets[i];
				if (target.TargetTransform != null)
				{
					yield return MoveTo(target.TargetTransform.position, target.EaseInDuration);
				}
				OnCinematicTargetReached.Invoke(i);
				yield return new WaitForSeconds(target.HoldDuration);
			}
			yield return EndRoutine();
		}

		private IEnumerator EndRoutine()
		{
			yield return MoveTo(_startPosition, EndDuration);
			_isPlaying = false;
			OnCinematicFinished.Invoke();
		}

		// Moves the camera in the plane, keeping its depth, arriving after duration seconds.
		private IEnumerator MoveTo(Vector3 destination, float duration)
		{
			Vector3 start = transform.position;
			Vector3 end = new Vector3(destination.x, destination.y, start.z);
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				transform.position = Vector3.Lerp(start, end, elapsed / duration);
				yield return null;
			}
			transform.position = end;
		}

		private class CinematicTarget
		{
			public readonly Transform TargetTransform;
			public readonly float EaseInDuration;
			public readonly float HoldDuration;

			public CinematicTarget(Transform targetTransform, float easeInDuration, float holdDuration)
			{
				TargetTransform = targetTransform;
				EaseInDuration = easeInDuration;
				HoldDuration = holdDuration;
			}
		}
	}

	/// <summary>Raised with the index of the target reached.</summary>
	[System.Serializable]
	public class CinematicEvent : UnityEvent<int>
	{
	}
}
