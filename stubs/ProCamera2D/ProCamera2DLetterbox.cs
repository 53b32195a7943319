// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): ProCamera2DLetterbox, the cinematic black bars.
// The bar amount (a share of the screen height) moves to its target over the given time; nothing is drawn.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DLetterbox : MonoBehaviour
	{
		private float _amount;
		private float _startAmount;
		private float _targetAmount;
		private float _duration;
		private float _elapsed;

		/// <summary>A duration of 0 sets the amount at once.</summary>
		public void TweenTo(float targetAmount, float duration)
		{
			_startAmount = _amount;
			_targetAmount = targetAmount;
			_duration = duration;
			_elapsed = 0f;
			if (duration <= 0f)
			{
				_amount = targetAmount;
			}
		}

		private void Update()
		{
			if (_elapsed >= _duration)
			{
				return;
			}
			_elapsed += Time.deltaTime;
			_amount = _elapsed >= _duration ? _targetAmount : Mathf.Lerp(_startAmount, _targetAmount, _elapsed / _duration);
		}
	}
}
