    /*
     * Builds the combat stats panel for one combat entity from prefabs, choosing between a plain
     * and an extended layout. CombatEntityStatsViewFactory gets its two prefab factories and a
     * game-object factory through field injection. It asks UI_CombatEntityStatsFactory for the
     * outer panel. When the entity has extended attacks or defences, it also asks
     * UI_CombatEntityExtendedDiceStatsFactory for two inner dice panels placed in that panel's
     * ExtendedStatsContainer. Both prefab factories instantiate through the Zenject container, so
     * the new objects receive their own injections, and their Construct methods must have run
     * before any Create call.
     */
    using UnityEngine;
    using Zenject;
    using ZalroTia.HereBeDragons.Data.CombatEntity;
    using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat
{
    /// <summary>
    /// Holds the plain and the extended stats prefab and instantiates one of them; Construct takes
    /// both prefabs as parameters of the same type, so which is which depends on the container's
    /// bindings.
    /// </summary>
    public class UI_CombatEntityStatsFactory : IFactory<UI_CombatEntityStats>
    {
        protected DiContainer _container;

        protected UI_CombatEntityStats _prefab;

        protected UI_CombatEntityStats _prefabExtended;

        public UI_CombatEntityStats Prefab
        {
            get
            {
                return _prefab;
            }
        }

        public UI_CombatEntityStats PrefabExtended
        {
            get
            {
                return _prefabExtended;
            }
        }

        [Inject]
        public void Construct(UI_CombatEntityStats prefab, UI_CombatEntityStats prefabExtended, DiContainer container)
        {
            _prefab = prefab;
            _prefabExtended = prefabExtended;
            _container = container;
        }

        public UI_CombatEntityStats Create()
        {
            // Create with no arguments always uses the plain prefab and gives the instance no
            // parent.
            GameObject newPrefab = _container.InstantiatePrefab(_prefab);
            return newPrefab.GetComponent<UI_CombatEntityStats>();
        }

        public UI_CombatEntityStats Create(Transform parenTransform, bool isExtended)
        {
            // isExtended true selects the extended prefab and false the plain one; the caller
            // casts the extended result to UI_CombatEntityExtendedStats.
            UI_CombatEntityStats auxPrefab = null;
            if (isExtended)
            {
                auxPrefab = _prefabExtended;
            }
            else
            {
                auxPrefab = _prefab;
            }
            GameObject newPrefab = _container.InstantiatePrefab(auxPrefab.gameObject, parenTransform);
            return newPrefab.GetComponent<UI_CombatEntityStats>();
        }
    }

    public class UI_SlotsManagerForStatsFactory : GameObjectFactory
    {

    }

    /// <summary>
    /// Holds four dice-panel prefabs indexed 0 to 3; CombatEntityStatsViewFactory passes the number
    /// of extended attacks or defences as the index, or 0 for a side that has none.
    /// </summary>
    public class UI_CombatEntityExtendedDiceStatsFactory : IFactory<UI_CombatEntityExtendedDiceStats>
    {
        protected DiContainer _container;

        protected UI_CombatEntityExtendedDiceStats _prefab0;
        protected UI_CombatEntityExtendedDiceStats _prefab1;
        protected UI_CombatEntityExtendedDiceStats _prefab2;
        protected UI_CombatEntityExtendedDiceStats _prefab3;

        public UI_CombatEntityExtendedDiceStats Prefab0
        {
            get
            {
                return _prefab0;
            }
        }

        public UI_CombatEntityExtendedDiceStats Prefab1
        {
            get
            {
                return _prefab1;
            }
        }

        public UI_CombatEntityExtendedDiceStats Prefab2
        {
            get
            {
                return _prefab2;
            }
        }

        public UI_CombatEntityExtendedDiceStats Prefab3
        {
            get
            {
                return _prefab3;
            }
        }

        [Inject]
        public void Construct(UI_CombatEntityExtendedDiceStats prefab0, UI_CombatEntityExtendedDiceStats prefab1, UI_CombatEntityExtendedDiceStats prefab2, UI_CombatEntityExtendedDiceStats prefab3, DiContainer container)
        {
            _prefab0 = prefab0;
            _prefab1 = prefab1;
            _prefab2 = prefab2;
            _prefab3 = prefab3;
            _container = container;
        }

        public UI_CombatEntityExtendedDiceStats Create()
        {
            // The parameterless Create uses prefab 1, not prefab 0.
            GameObject newPrefab = _container.InstantiatePrefab(_prefab1);
            return newPrefab.GetComponent<UI_CombatEntityExtendedDiceStats>();
        }

        public UI_CombatEntityExtendedDiceStats Create(Transform parenTransform, int prefabNumber)
        {
            UI_CombatEntityExtendedDiceStats auxPrefab = null;
            // Only the values 0 to 3 pick a prefab; for example, prefabNumber 2 selects _prefab2.
            if (prefabNumber == 0)
            {
                auxPrefab = _prefab0;
            }
            else if (prefabNumber == 1)
            {
                auxPrefab = _prefab1;
            }
            else if(prefabNumber == 2)
            {
                auxPrefab = _prefab2;
            }
            else if (prefabNumber == 3)
            {
                auxPrefab = _prefab3;
            }
            GameObject newPrefab = _container.InstantiatePrefab(auxPrefab.gameObject, parenTransform);
            return newPrefab.GetComponent<UI_CombatEntityExtendedDiceStats>();
        }
    }

    public class CombatEntityStatsViewFactory
    {
        [Inject]
        private UI_SlotsManagerForStatsFactory _uiSlotsManagerForStatsFactory;

        [Inject]
        private UI_CombatEntityExtendedDiceStatsFactory _uiCombatEntityExtendedDiceStatsFactory;

        [Inject]
        protected UI_CombatEntityStatsFactory _uiCombatEntityStatsFactory;

        /// <summary>
        /// Returns the outer stats view under statsParent; for an entity with extended entries it
        /// also builds the attack panel and the defence panel and hands both to the extended view.
        /// </summary>
        public UI_CombatEntityStats CreateCombatEntityExtendedStatsView(Transform statsParent, CombatEntityData combatEntityData, IKindCombatManager owner)
        {
            // An entity with neither extended attacks nor extended defences gets the plain panel
            // and no dice panels; a null list and an empty list are treated the same.
            if ((combatEntityData.ExtendedAttacks == null || combatEntityData.ExtendedAttacks.Count == 0)
                && (combatEntityData.ExtendedDefences == null || combatEntityData.ExtendedDefences.Count == 0))
            {
                return _uiCombatEntityStatsFactory.Create(statsParent.transform, false);
            }


            UI_CombatEntityExtendedStats uiStats = _uiCombatEntityStatsFactory.Create(statsParent.transform, true) as UI_CombatEntityExtendedStats;

            UI_CombatEntityExtendedDiceStats diceStats1 = null;
            UI_CombatEntityExtendedDiceStats diceStats2 = null;

            // The attack panel's prefab index is the attack count; for example, 2 extended attacks
            // and no defences give prefab 2 here and prefab 0 for the defence panel below.
            if (combatEntityData.ExtendedAttacks != null && combatEntityData.ExtendedAttacks.Count > 0)
            {
                diceStats1 = _uiCombatEntityExtendedDiceStatsFactory.Create(uiStats.ExtendedStatsContainer, combatEntityData.ExtendedAttacks.Count);
            }
            else if (combatEntityData.ExtendedDefences != null && combatEntityData.ExtendedDefences.Count > 0)
            {
                // Defences without attacks: the attack panel is the one without dice.
                diceStats1 = _uiCombatEntityExtendedDiceStatsFactory.Create(uiStats.ExtendedStatsContainer, 0);
            }

            // The defence panel mirrors the attack panel: its index is the defence count, or 0
            // when only attacks exist, so both panels are always created on this path.
            if (combatEntityData.ExtendedDefences != null && combatEntityData.ExtendedDefences.Count > 0)
            {
                diceStats2 = _uiCombatEntityExtendedDiceStatsFactory.Create(uiStats.ExtendedStatsContainer, combatEntityData.ExtendedDefences.Count);
            }

            else if (combatEntityData.ExtendedAttacks != null && combatEntityData.ExtendedAttacks.Count > 0)
            {
                diceStats2 = _uiCombatEntityExtendedDiceStatsFactory.Create(uiStats.ExtendedStatsContainer, 0);
            }
            // The dice panels are passed in before slot counts are set from the entity data and
            // the owner.
            uiStats.SetCombatEntityExtendedDiceStats(diceStats1, diceStats2);
            uiStats.SetSlotsCountByDiceActivator(combatEntityData, owner);

            return uiStats;
        }

        public void RefreshDiceAndRequirements(CombatEntityData combatEntityData, UI_CombatEntityExtendedStats uiCombatEntityStats)
        {
            // Uses the same emptiness test as CreateCombatEntityExtendedStatsView, so only
            // entities that received the extended layout are refreshed; for the others this does
            // nothing.
            if ((combatEntityData.ExtendedAttacks == null || combatEntityData.ExtendedAttacks.Count == 0)
                && (combatEntityData.ExtendedDefences == null || combatEntityData.ExtendedDefences.Count == 0))
            {
                return;
            }

            uiCombatEntityStats.RefreshDiceAndRequirements(combatEntityData);
        }
    }
}
