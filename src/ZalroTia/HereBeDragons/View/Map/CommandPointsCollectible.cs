/*
 * Marker component: CommandPointsSpawnManager recognises a clicked collider as a collectible by
 * finding this on its object.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class CommandPointsCollectible : MonoBehaviour
    {
    }
}
