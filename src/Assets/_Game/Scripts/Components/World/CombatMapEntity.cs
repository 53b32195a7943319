/*
 * Unity component that tags a map object with an entity name.
 */
using Assets._Game.Scripts.Data.Config;
using UnityEngine;

namespace Assets._Game.Scripts.Components.World
{
    public class CombatMapEntity : MonoBehaviour
    {
        public EntityName EntityType;
    }
}
