/*
 * Implements the standard combat rules. SetupCombat prepares a fight from the current campaign and
 * scenario: it picks the enabled phases, adds booty bonuses to each entity's stats, builds the
 * initiative order in KindOrder and turns environment health effects into entity modifiers. The
 * turn methods then read that KindOrder to choose the acting kind, to skip environment kinds or to
 * find only them, and to size the free dice pool. The command point methods and the end-of-combat
 * checks read how many entities each kind still has. SetupCombat has to run first, because every
 * other method depends on the KindOrder it fills.
 */
namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using ZalroTia.HereBeDragons.Data.Action;
	using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
	using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
	using ZalroTia.HereBeDragons.Data.Action.SetupAction;
	using ZalroTia.HereBeDragons.Data.Combat;
	using ZalroTia.HereBeDragons.Data.CombatEntity;
	using ZalroTia.HereBeDragons.Data.DiceSystem;
	using ZalroTia.HereBeDragons.Data.Game.Campaign;
	using ZalroTia.HereBeDragons.Data.Kind;
	using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;

	public partial class StandardCombatRules : ICombatRules
	{
		/// <summary>
		/// Separator string for combat actions; no method here reads it.
		/// </summary>
		private const string CombatActionSeparator = "$";
		
		public void SetupCombat(CampaignManager campaignManager, CombatData combatData)
		{
			CampaignData currentCampaignData = campaignManager.GetCurrentCampaignData();
			ScenarioData currentScenarioData = campaignManager.GetCurrentScenarioData();
			
			// Puts the scenario back on its main flow and restarts the turn count, so a new combat
			// does not carry over state from an earlier one.
			currentScenarioData.SetFlow(currentScenarioData.MainFlow);
			combatData.CurrentTurn = 0;

			this.SetupCombatPhases(campaignManager, combatData);
			int monsterKindIndex = -1;
			// Booty bonuses are looked up by the entity's position j within its kind, not by
			// entity identity. Current health is reset to the raised maximum, so every entity
			// starts at full health.
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				for (int j = 0; j < combatData.KindDatas[i].CombatEntities.Count; j++)
				{
					KindID kindId = combatData.KindDatas[i].KindID;
					CombatEntityData combatEntityData = combatData.KindDatas[i].CombatEntities[j];
					int bootyDef = currentCampaignData.GetBootyDefenceForCurrentScenario(j, kindId);
					int bootyAtt = currentCampaignData.GetBootyAttackForCurrentScenario(j, kindId);
					int bootyHealth = currentCampaignData.GetBootyHealthForCurrentScenario(j, kindId);
					
					combatEntityData.Health.MaximalHealth += bootyHealth;
					combatEntityData.Health.CurrentHealth = combatEntityData.Health.MaximalHealth;

					combatEntityData.BaseAttack += bootyAtt;
					combatEntityData.BaseDefence += bootyDef;
				}
			}
			// Builds the initiative order. Mankind kinds are inserted at the front. Monsters all
			// go in at the slot recorded for the first monster, and environments are appended.
			// Example with an empty KindOrder and kinds [H, A, B, E]: H gives [H]; A records slot
			// 1, giving [H, A]; B is inserted at slot 1, giving [H, B, A]; E is appended, giving
			// [H, B, A, E]. Later monsters therefore act before earlier ones.
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				if (combatData.KindDatas[i] is MankindData)
				{
					MankindData mankindData = combatData.KindDatas[i] as MankindData;
					combatData.KindOrder.Insert(0, mankindData.KindID);

					// Only the first mankind found becomes the current kind, and only if no
					// current kind was set before.
					if (combatData.CurrentKindID == KindID.None)
					{
						combatData.CurrentKindID = mankindData.KindID;
					}

					this.SetChestDiceCount(mankindData, campaignManager);
				}
				else if (combatData.KindDatas[i] is MonsterKindData)
				{
					if (monsterKindIndex == -1)
					{
						monsterKindIndex = combatData.KindOrder.Count;
					}

					combatData.KindOrder.Insert(monsterKindIndex, combatData.KindDatas[i].KindID);
				}
				else if (combatData.KindDatas[i] is EnvironmentKindData)
				{
					combatData.KindOrder.Insert(combatData.KindOrder.Count, combatData.KindDatas[i].KindID);
				}
			}

			List<KindData> environments = combatData.KindDatas.FindAll(x => x is EnvironmentKindData);
			List<KindData> kinds = combatData.KindDatas.FindAll(x => !(x is EnvironmentKindData));
			for (int i = 0; i < environments.Count; i++)
			{
				EnvironmentKindData environment = environments[i] as EnvironmentKindData;
				for (int j = 0; j < environment.Effects.Count; j++)
				{
					// For each entity, an increase is checked first. A decrease is checked only
					// when the increase is not positive, so a type that both effects name gets
					// only the increase. The decrease is stored as a negative modifier, so 3
					// becomes -3.
					if (environment.Effects[j] is HealthImpactEnvironmentEffectData)
					{
						HealthImpactEnvironmentEffectData healthImpactEffectData = environment.Effects[j] as HealthImpactEnvironmentEffectData;
						int healthModification = 0;
						for (int k = 0; k < kinds.Count; k++)
						{
							for (int l = 0; l < kinds[k].CombatEntities.Count; l++)
							{
								healthModification = healthImpactEffectData.IncreaseHealthForKindData(kinds[k].CombatEntities[l].Type);
								if (healthModification > 0)
								{
									kinds[k].CombatEntities[l].BaseModifiers.Add(new HealthImpactModifier(healthModification));
								}
								else
								{
									healthModification = healthImpactEffectData.DecreaseHealthForKindData(kinds[k].CombatEntities[l].Type);
									if (healthModification > 0)
									{
										kinds[k].CombatEntities[l].BaseModifiers.Add(new HealthImpactModifier((healthModification) * -1));
									}
								}
							}
						}
					}
				}
			}
		}
		
		private void SetupCombatPhases(CampaignManager campaignManager, CombatData combatData)
		{
			combatData.AvailableCombatPhases.Clear();
			// Starts from every CombatPhaseType value in enum order, then removes each phase that
			// a scenario config flag switches off.
			combatData.AvailableCombatPhases.AddRange(Enum.GetValues(typeof(CombatPhaseType)).Cast<CombatPhaseType>().ToList());

			ScenarioData currentScenarioData = campaignManager.GetCurrentScenarioData();
			if (currentScenarioData.IsSetConfig(ScenarioConfig.NoApplyEffectsPhase))
			{
				combatData.AvailableCombatPhases.Remove(CombatPhaseType.ApplySkillEffects);
			}

			if (currentScenarioData.IsSetConfig(ScenarioConfig.NoAssignDicePhase))
			{
				combatData.AvailableCombatPhases.Remove(CombatPhaseType.AssignDice);
			}

			if (currentScenarioData.IsSetConfig(ScenarioConfig.NoRollingDicePhase))
			{
				combatData.AvailableCombatPhases.Remove(CombatPhaseType.RollingDice);
			}

			if (currentScenarioData.IsSetConfig(ScenarioConfig.NoActionPhase))
			{
				combatData.AvailableCombatPhases.Remove(CombatPhaseType.ExecuteAction);
			}
		}

		public void SetupBeginTurn(CombatData combatData)
		{
			// Every turn begins with the first kind in the initiative order, which is a mankind
			// kind when one exists.
			combatData.CurrentKindID = combatData.KindOrder[0];
			ActivateAllCombatEntities(combatData);
		}

		public void SetupEndTurn(CombatData combatData)
		{
			combatData.CurrentTurn++;
			combatData.CleanDiceAssignedInCurrentRound();
		}

		public void FinishCombat(CombatData combatData)
		{
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				KindData kindData = combatData.KindDatas[i];
				for (int j = 0; j < kindData.CombatEntities.Count; j++)
				{
					CombatEntityData combatEntity = kindData.CombatEntities[j];
					for (int k = 0; k < combatEntity.Actions.Count; k++)
					{
						BaseAction action = combatEntity.Actions[k];
						// Actions used during this combat become exhausted and lose their used
						// flag. Actions that were never used are left as they are.
						if (action.IsUsed)
						{
							action.IsExhausted = true; 
							action.IsUsed = false;
						}
					}
				}
			}

			ClearAllAssignedDice(combatData);
		}

		public void ApplyBeginTurnEffects(CombatData combatData)
		{
		}

		public void ApplyEndTurnEffects(CombatData combatData)
		{
			
		}
		
		public int CommandPointsPerKill()
		{
			return 1;
		}

		/// <summary>
		/// Commands points are added based on killings
		/// </summary>
		public int GetNumberOfCommandPointsByKilling(List<Hit> deadList, CombatData combatData)
		{
			int incrementValue = 0;
			// The helper set is cleared on each call, so hive types are counted only once within a
			// single batch of deaths.
			s_combatEntityTypesHelper.Clear();
			for (int i = 0; i < deadList.Count; i++)
			{
				KindData kindAttackedData = combatData.KindDataForID(deadList[i].DestinationCoordinate.KindId);
				// Only deaths of monster kinds earn points.
				if (kindAttackedData is MonsterKindData)
				{
					//When we kill eggs probably none of then has the hive action set, so they gives informs command points & the hive only 1 point
					CemeteryEntityData data = combatData.GetCombatEntityCemeteryForKindId(deadList[i].DestinationCoordinate.combatEntityId);
					if (data != null)
					{
						if (data.EntityData.SetupActions != null)
						{
							HiveSetup setupAction = data.EntityData.SetupActions.Find(x => x is HiveSetup) as HiveSetup;
							if (setupAction != null)
							{
								// A dead entity with a HiveSetup counts only for the first death
								// of its hive entity type in this batch. Entities with no cemetery
								// record or no HiveSetup are always counted. Example: three dead
								// monsters, two sharing a hive type and one without a hive, give 2
								// points.
								if (s_combatEntityTypesHelper.Contains(setupAction.EntityType))
								{
									continue;
								}

								s_combatEntityTypesHelper.Add(setupAction.EntityType);
							}
						}
					}
					incrementValue += this.CommandPointsPerKill();
				}
			}
			
			return incrementValue;
		}

		/// <summary>
		/// Commands points are added based on Time - El rey hace su ronde
		/// </summary>
		/// <returns>The number of command points by time.</returns>
		public int GetNumberOfIncreaseCommandPointsByTime(CombatData combatData)
		{
			int incrementValue = 0;
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				if (combatData.KindDatas[i] is MankindData)
				{
					MankindData mankindData = combatData.KindDatas[i] as MankindData;
					// Turn 0 never grants points. Otherwise points are granted every
					// FrequencyIncreasingCommandPoints turns; with a frequency of 3, turns 3, 6
					// and 9 each add CountIncreasingCommandPoints. The sum covers all mankind
					// kinds.
					if (combatData.CurrentTurn != 0 && combatData.CurrentTurn % mankindData.FrequencyIncreasingCommandPoints() == 0)
					{
						incrementValue += mankindData.CountIncreasingCommandPoints();
					}
				}
			}
			return incrementValue;
		}

		public void IncreaseCommandPoints(int increaseValue, CombatData combatData)
		{
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				KindData kindData = combatData.KindDatas[i];
				if (kindData is MankindData)
				{
					MankindData mankindData = kindData as MankindData;
					// Each mankind kind receives the full increase; it is not split between them.
					mankindData.CommandPoints.CurrentCommandPoints += increaseValue;
				}
			}
		}

		protected void IncreaseCommandPointsByEnvironment(CombatData combatData)
		{
		}

		public bool IsCombatFinished(CombatData combatData)
		{
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				KindData kindData = combatData.KindDatas[i];
				if (kindData is EnvironmentKindData)
				{
					continue;
				}
				// The combat ends as soon as any non-environment kind has no entities left.
				if (kindData.CombatEntities.Count == 0)
				{
					return true;
				}		
			}			
			return false;
		}

		public KindID KindIdWinner(CombatData combatData)
		{
			bool mankindLose = false;
			bool monsterLose = false;
			KindID mankindId = KindID.None, monsterId = KindID.None;
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				KindData kindData = combatData.KindDatas[i];
				if (kindData is MankindData)
				{
					mankindId = kindData.KindID;
					if (kindData.CombatEntities.Count == 0)
					{
						mankindLose = true;
					}
				}
				else if (kindData is MonsterKindData)
				{
					monsterId = kindData.KindID;
					if (kindData.CombatEntities.Count == 0)
					{
						monsterLose = true;
					}
				}
			}

			// A mankind loss is checked before a monster loss, so if both kinds are empty the
			// monster kind wins. If neither is empty, no winner is returned. With several kinds of
			// one sort, the id of the last one in KindDatas is used.
			if (mankindLose)
			{
				return monsterId;
			}

			if (monsterLose)
			{
				return mankindId;
			}
			return KindID.None;
		}

		public bool IsCombatWin(CombatData combatData)
		{
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				// The result depends on which empty kind comes first in KindDatas. An empty
				// mankind kind gives false, and an empty monster kind gives true.
				if (combatData.KindDatas[i] is MankindData)
				{
					if (combatData.KindDatas[i].CombatEntities.Count == 0)
					{
						return false;
					}
				}
				else if (combatData.KindDatas[i] is MonsterKindData)
				{
					if (combatData.KindDatas[i].CombatEntities.Count == 0)
					{
						//The hero wins
						return true;
					}
				}			
			}			
			return false;
		}

		public bool IsTraitorWin(CombatData combatData, CampaignManager campaignManager)
		{
			//Just in case this method is invoked for every traitor scenario we need to know if this method apply to this particular scenario
			if (campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.Traitor) == false)
			{
				return false;
			}
			// In a traitor scenario, the traitor wins when any monster kind has no entities left.
			for (int i = 0; i < combatData.KindDatas.Count; i++)
			{
				if (combatData.KindDatas[i] is MonsterKindData)
				{
					if (combatData.KindDatas[i].CombatEntities.Count == 0)
					{
						return true;
					}
				}
			}			
			return false;
		}
		
		public bool IsKindLastAtInitiativeLine(KindID kindId, CombatData combatData)
		{
			KindID nextKindId = this.NextKindIdForCombatKinds(kindId, combatData);
			// A kind is last when only environment kinds, or no kinds at all, follow it in the
			// initiative order.
			return nextKindId == KindID.None;		
		}

		public KindID NextKindId(KindID kindId, CombatData combatData)
		{
			// If the kind is not in the order, IndexOf returns -1, so the first kind in the order
			// is returned.
			int index = combatData.KindOrder.IndexOf(kindId);
			index++;
			if (index >= combatData.KindOrder.Count)
			{
				return KindID.None;
			}

			return combatData.KindOrder[index];	
		}

		public KindID LastKindIdForCombatKinds(CombatData combatData)
		{
			KindID previousKindId = KindID.None;
			for (int i = 0; i < combatData.KindOrder.Count; i++)
			{
				KindData kindData = combatData.KindDataForID(combatData.KindOrder[i]);

				// Stops at the first environment kind. SetupCombat appends environments at the
				// end, so this returns the last combat kind; for an empty order it returns None.
				if (kindData is EnvironmentKindData) // exit for when the next kind is environtment
				{
					return previousKindId;
				}
				previousKindId = kindData.KindID;
			}

			return previousKindId;
		}

		public KindID NextKindIdForCombatKinds(KindID kindId, CombatData combatData)
		{
			int index = combatData.KindOrder.IndexOf(kindId);

			KindData kindData;
			do 
			{
				// Moves forward past any environment kinds and returns None when the order runs
				// out.
				index++;
				if (index >= combatData.KindOrder.Count)
				{
					return KindID.None;
				}
				kindData = combatData.KindDataForID(combatData.KindOrder[index]);
			} while (kindData is EnvironmentKindData);

			return combatData.KindOrder[index];
		}

		public KindID NextKindIdForEnvironmentKinds(KindID kindId, CombatData combatData)
		{
			int index;
			// Passing None starts the search at index 0, which is incremented before it is read,
			// so the kind at position 0 is never returned.
			if (kindId == KindID.None)
			{
				index = 0;
			}
			else
			{
				index = combatData.KindOrder.IndexOf(kindId);
			}

			KindData kindData;
			do 
			{
				index++;
				if (index >= combatData.KindOrder.Count)
				{
					return KindID.None;
				}
				kindData = combatData.KindDataForID(combatData.KindOrder[index]);
			} while (!(kindData is EnvironmentKindData));

			return combatData.KindOrder[index];
		}

		public void SetAssignDiceCount(CombatData combatData)
		{
			KindData kindData = combatData.KindDataForID(combatData.CurrentKindID);
			
			// The free dice pool starts with the number of the current kind's entities that have
			// dice requirements.
			combatData.FreeDicePoolAssignsCount = kindData.GetCombatEntitesWithDiceRequirementsCount();
			
			bool bAtKindLine = true;
			int kindIndex = combatData.KindOrder.IndexOf(combatData.CurrentKindID);
			// Checks whether only environment kinds follow the current kind. Example with order
			// [H, B, A, E]: for A only E follows, so the environment entities' dice requirements
			// are added; for H they are not.
			for (int i = kindIndex + 1; i < combatData.KindOrder.Count; i++)
			{
				kindData = combatData.KindDataForID(combatData.KindOrder[i]);
				if (!(kindData is EnvironmentKindData))
				{
					bAtKindLine = false;
				}
			}

			if (bAtKindLine)
			{
				combatData.FreeDicePoolAssignsCount += combatData.EnvironmentCombatEntitiesWithDiceRequirementsCount();
			}
		}
	}
}
