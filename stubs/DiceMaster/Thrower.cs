// Stand-in for the DiceMaster asset (DiceMaster): Thrower, the throw settings the Spawner rolls its dice with;
// a stronger throw rolls longer.
using UnityEngine;

namespace DiceMaster
{
	public class Thrower : MonoBehaviour
	{
		public Vector3 direction;
		public float throwStrength;
	}
}
