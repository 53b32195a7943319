/*
 * Applies a health environment effect to every combat entity of every kind, one entity per visit.
 * A positive increase value for the entity's type queues a heal and switches to the heal resolver.
 * Failing that, a positive decrease value queues damage and switches to the hit resolver. The kind
 * and entity indexes persist across visits, so each return resumes at the next entity, and
 * stepping past the last kind goes back to the previous state.
 */
using System;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
	public class HealthImpactEnvironmentEffectCombatState: EnvironmentEffectCombatState
	{
		/// <summary>
		/// Static, so one coordinate is shared by every instance; it is cleared before each use.
		/// </summary>
		private static InteractionCoordinate s_interactionCoordinate = new InteractionCoordinate();
		private int _kindIndex;
		private int _entityIndex;

		public HealthImpactEnvironmentEffectCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, KindID newKindId, HealthImpactEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher, newKindId, newEnvironmentEffectData)
		{
			_kindIndex = 0;
			_entityIndex = 0;
		}

		public override void Execute()
		{
			if (!(_environmentEffectData is HealthImpactEnvironmentEffectData))
				return;

			var healthImpactEnvironmentEffectData = (HealthImpactEnvironmentEffectData)_environmentEffectData;
			var value = 0;

			var kindData = GetCombatData().KindDatas[_kindIndex];
			// Skips kinds with no entities left to visit: with entity counts [0, 2], the first
			// visit moves to kind 1, entity 0.
			while (_entityIndex >= kindData.CombatEntities.Count)
			{
				_kindIndex++;
				_entityIndex = 0;
				if (_kindIndex >= GetCombatData().KindDatas.Count)
				{
					_fsmDispatcher.BackToPreviousState();
					return;
				}
				kindData = GetCombatData().KindDatas[_kindIndex];
			}
			value = healthImpactEnvironmentEffectData.IncreaseHealthForKindData(kindData.CombatEntities[_entityIndex].Type);

			if (value > 0)
			{
				s_interactionCoordinate.Clear();
				// Emptied first so the heal resolver sees only this entity's heal.
				GetCombatData().Heals.Clear();
				s_interactionCoordinate.DestinationKindId = kindData.KindID;
				s_interactionCoordinate.DestinationCombatId = kindData.CombatEntities[_entityIndex].ID;
				GetCombatRules().Heal(s_interactionCoordinate, value, GetCombatData());
				_fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
			}
			else
			{
				value = healthImpactEnvironmentEffectData.DecreaseHealthForKindData(kindData.CombatEntities[_entityIndex].Type);

				if (value > 0)
				{
					GetCombatData().Hits.Clear();
					s_interactionCoordinate.Clear();
					s_interactionCoordinate.DestinationKindId = kindData.KindID;
					s_interactionCoordinate.DestinationCombatId = kindData.CombatEntities[_entityIndex].ID;
					GetCombatRules().DamageOne(s_interactionCoordinate, value, GetCombatData());
					_fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
				}
			}
			// Advanced even after a state change, so the next visit takes the following entity.
			_entityIndex++;
		}
	}
}
