// Stand-in for the DiceMaster asset (DiceMaster): DiceSound, the die's collision sounds, which it takes from
// the game's resource manager. Collisions are not simulated here, so it has nothing to play.
using UnityEngine;
using ZalroTia.HereBeDragons;

namespace DiceMaster
{
	public class DiceSound : MonoBehaviour
	{
		public void Initialize(HBDResourceManager hbdResourceManager)
		{
		}
	}
}
