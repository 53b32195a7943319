/*
 * Spawner whose spawn position is a uniformly random point inside SpawnRange's world-space bounds.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class CommandPointsPropsSpawner : PropsSpawner
    {
        public BoxCollider2D SpawnRange; 

        protected override Vector3 GetSpawnPosition(bool isTop)
        {
            float xPosition = Random.Range(SpawnRange.bounds.min.x, SpawnRange.bounds.max.x);
            float yPosition = Random.Range(SpawnRange.bounds.min.y, SpawnRange.bounds.max.y);
            
            return new Vector3(xPosition, yPosition);
        }
    }
}
