// Stand-in for Simple 2D Weather Effects (UB.Simple2dWeatherEffects.Standard): D2FogsPE, the fog image effect
// of a camera. It only holds its settings here; nothing is drawn.
using UnityEngine;

namespace UB.Simple2dWeatherEffects.Standard
{
	public class D2FogsPE : MonoBehaviour
	{
		public Color Color;
		public float Density;
		public float HorizontalSpeed;
	}
}
