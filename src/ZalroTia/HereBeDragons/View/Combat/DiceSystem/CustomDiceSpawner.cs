/*
 * Overrides die creation so dice are taken from the "GUI" pool instead of being freshly
 * instantiated. Each spawned die is re-initialized with the injected resource manager and given
 * the prefab's local scale. DestroyDice returns a die to the same pool.
 */
using DiceMaster;
using PathologicalGames;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class CustomDiceSpawner : Spawner
    {
        [Inject]
        private HBDResourceManager _hbdResourceManager;
		
        public override GameObject CreateDie(Vector3 position, Transform parent=null)
        {
            //Create a Die from the prefab at the given position
            Transform dieTransform = PoolManager.Pools["GUI"].Spawn(dicePrefab, position, Quaternion.identity, parent);
            
            UI_DiceController diceController = dieTransform.GetComponent<UI_DiceController>();
            
            // A pooled die may be a reused instance, so it is re-initialized on every spawn.
            diceController.ReInitialize(_hbdResourceManager);
            
            //Scale it too
            diceController.transform.localScale = new Vector3(dicePrefab.transform.localScale.x, dicePrefab.transform.localScale.y, dicePrefab.transform.localScale.z);
            
            return dieTransform.gameObject;
        }

        public void DestroyDice(GameObject dice)
        {
            // Moves the die under the pool's transform before despawning, so it is no longer in
            // the hierarchy of the parent it was spawned under.
            dice.transform.SetParent(PoolManager.Pools["GUI"].transform);
            PoolManager.Pools["GUI"].Despawn(dice.transform);
        }
    }
}
