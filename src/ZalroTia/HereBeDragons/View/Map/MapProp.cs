/*
 * Empty marker component; PropsSpawner checks for it to tell spawned props from land colliders.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class MapProp : MonoBehaviour
    {
    }
}
