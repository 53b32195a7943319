/*
 * Static fields carry values between scenes: the enemies to spawn, the exploration scene name, the
 * combat world and board names, and whether the last combat succeeded. Because these fields are
 * static, one copy is shared by every caller and keeps its value until it is overwritten.
 * `EnemyCalculationData` and `EnemyInstantiateData` are serializable config records whose tooltips
 * and ranges shape how they are edited in the Unity inspector.
 */
using UnityEngine;

namespace Assets._Game.Scripts.Data.Config
{
    [System.Serializable]
    public class CombatExplorationSharedData
    {
        /// <summary>
        /// Unity does not serialize static fields, so this array is not saved with assets even
        /// though the class is marked serializable.
        /// </summary>
        public static EnemyInstantiateData[] EnemyInstantiateData;

        public static string ExplorationSceneName;

        /// <summary>
        /// Stays false until `SetCombatResult` writes it.
        /// </summary>
        public static bool isCombatSucceed;

        public static string CombatWorldName;
        public static string CombatBoardName;

        public static string GetExplorationSceneName()
        {
            return ExplorationSceneName;
        }

        public static void SetCombatResult(bool combatSucceed)
        {
            isCombatSucceed = combatSucceed;
        }
    }

    [System.Serializable]
    public class EnemyCalculationData
    {
        [Tooltip("Enemy Type")]
        public EnemyInstantiateData EnemyInstantiateData;

        [Tooltip("Percentage of total enemies count for given enemy type")]
        [Range(0, 100)]
        public int EnemyPercentageCount;

        [Tooltip("If you set EnemyCount value on 0, count of all enemies will be a random value in range between MinEnemyCount and MaxEnemyCount. MaxEnemyCount Should be grater than MinEnemyCount."
            )]
        [Range(0, 100)]
        public int MinEnemyCount;

        [Tooltip("If you set EnemyCount value on 0, count of all enemies will be a random value in range between MinEnemyCount and MaxEnemyCount. MaxEnemyCount Should be grater than MinEnemyCount."
            )]
        [Range(0, 100)]
        public int MaxEnemyCount;
    }

    [System.Serializable]
    public class EnemyInstantiateData
    {
        [Tooltip("Enemy Type")]
        public EntityName EntityName;

        [Tooltip(
            "Enemies count for given enemy type. " +
            "Tip for calculation: If you want this value to be random, set this value to 0. Than you can and " +
            "specify MinEnemyCount and MaxEnemyCount for this enemy type. " +
            "If you leave all these values set to 0, enemies count will be totaly random."
        )]
        public int EnemyCount;
    }
}
