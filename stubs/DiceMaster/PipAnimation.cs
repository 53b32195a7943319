// Stand-in for the DiceMaster asset (DiceMaster): PipAnimation, the pulse of a die face's pips when it shows.
using UnityEngine;

namespace DiceMaster
{
	public class PipAnimation : MonoBehaviour
	{
		/// <summary>Swells the face by a fifth and back over 0.3 seconds.</summary>
		public void Trigger()
		{
			LeanTween.scale(gameObject, transform.localScale * 1.2f, 0.15f).setLoopPingPong(1);
		}
	}
}
