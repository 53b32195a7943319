// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): ProCamera2DTransitionsFX, the screen transition
// extension. Nothing is drawn here; a transition only takes its time in frames and then raises its ended
// callback. Starting a transition drops the one under way, as the extension does.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DTransitionsFX : MonoBehaviour
	{
		public TransitionsFXShaders TransitionShaderExit;

		public Action OnTransitionEnterEnded;
		public Action OnTransitionExitEnded;

		private const float DurationEnter = 0.5f;
		private const float DurationExit = 0.5f;

		private float _timeLeft;
		private bool _isEntering;
		private bool _isRunning;

		public void TransitionEnter()
		{
			Begin(true, DurationEnter);
		}

		public void TransitionExit()
		{
			Begin(false, DurationExit);
		}

		/// <summary>Would rebuild the transition materials for the chosen shaders; nothing is drawn here.</summary>
		public void UpdateTransitionsShaders()
		{
		}

		private void Begin(bool isEntering, float duration)
		{
			_isEntering = isEntering;
			_timeLeft = duration;
			_isRunning = true;
		}

		private void Update()
		{
			if (!_isRunning)
			{
				return;
			}
			_timeLeft -= Time.deltaTime;
			if (_timeLeft > 0f)
			{
				return;
			}
			_isRunning = false;
			Action ended = _isEntering ? OnTransitionEnterEnded : OnTransitionExitEnded;
			ended?.Invoke();
		}
	}

	public enum TransitionsFXShaders
	{
		Fade
	}
}
