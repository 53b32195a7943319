/*
 * Spawns a combat entity of the kind named in the effect data, then returns to the previous FSM
 * state. Execute resolves the kind name to a KindID and collects the ids of that kind's existing
 * entities. The effect picks the entity id to spawn from those ids. The combat rules then add that
 * entity using the FSM's entity and board factories and the current scenario data. IsEntitySpawned
 * and SpawnedCombatEntityData expose the result.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class SpawnEntityEffectCombatState : EffectCombatState
    {
        private CombatEntityData _spawnedCombatEntityData;
        
        public SpawnEntityEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, 
            Data.Action.ActionEffect.SpawnCombatEntityActionEffect newSpawnCombatEntityActionEffect) : base(newFsmDispatcher, newActionCoordinate, newSpawnCombatEntityActionEffect)
        {
        }

        public bool IsEntitySpawned { get; private set; }

        public CombatEntityData SpawnedCombatEntityData => _spawnedCombatEntityData;

        public Data.Action.ActionEffect.SpawnCombatEntityActionEffect SpawnCombatEntityActionEffect() => ActionEffect as Data.Action.ActionEffect.SpawnCombatEntityActionEffect;

        public override void Execute()
        {
            KindID kindId = GetCombatData().KindIDForName(SpawnCombatEntityActionEffect().TargetKindName);

            List<string> kindEntitiesIds = GetCombatRules().GetAllKindEntitiesIds(kindId, GetCombatData());
            string combatEntityIdToSpawn = SpawnCombatEntityActionEffect().GetCombatEntityToSpawnLessOfDefault(kindEntitiesIds);

            IsEntitySpawned = GetCombatRules().AddCombatEntity(kindId, combatEntityIdToSpawn, GetCombatFsm().CombatEntityDataFactory, GetCombatFsm().CombatBoardFactory, GetCombatData(), GetCampaignManager().GetCurrentScenarioData(), out CombatEntityData spawnedCombatEntityData);
            // The out value is stored whatever the boolean result is, so SpawnedCombatEntityData
            // holds what AddCombatEntity wrote even when IsEntitySpawned is false.
            _spawnedCombatEntityData = spawnedCombatEntityData;
            
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
