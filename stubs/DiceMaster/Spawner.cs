// Stand-in for the DiceMaster asset (DiceMaster): Spawner, which creates dice at its position and throws them.
// Trigger spawns nSpawn dice, reports each through onSpawnDice and rolls it with the strength of the Thrower
// on the same GameObject (none: strength 0).
using UnityEngine;

namespace DiceMaster
{
	public class Spawner : MonoBehaviour
	{
		public GameObject dicePrefab;
		public int nSpawn = 1;
		public DiceEvent onSpawnDice = new DiceEvent();

		public void Trigger()
		{
			Thrower thrower = GetComponent<Thrower>();
			for (int i = 0; i < nSpawn; i++)
			{
				Dice dice = CreateDie(transform.position).GetComponent<Dice>();
				onSpawnDice.Invoke(dice);
				dice.Roll(thrower != null ? thrower.throwStrength : 0f);
			}
		}

		public virtual GameObject CreateDie(Vector3 position, Transform parent = null)
		{
			return Instantiate(dicePrefab, position, Quaternion.identity, parent);
		}
	}
}
