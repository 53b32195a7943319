// The combat's actions as a player meets them: dice dropped on the ships' actions run their effects on the
// targets clicked; the monsters' and the environment's actions, run by the AI, hit, heal, poison, seduce, spawn and stun.
using System;
using System.Collections.Generic;
using System.Linq;
using Evsalor.Fsm.State;
using Logic.Combat.State.Phase.Action;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

public class CombatActionsJobsTests : IDisposable
{
	private readonly GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	// The ship's action takes the die dropped on its slot (the faces fixed by the scenario's dice config; _ leaves a slot
	// empty: the surgeon's 6 goes on its second; the caravel battered); in the actions phase its effects run, with the captain's luck on a hit or a kill, on the monster or ship
	// clicked where one asks for a target, and the board shows the outcome. A mermaid's tears at her death take a point
	// of the higher stat of a ship picked at random (* in the changes).
	[Theory]
	[InlineData("ID_MermaidReef", "ID_Caravel", 0, "2", "AssignDamage,TakeDamage,Medic", "ManKindShipMaster0 hp+1, MermaidBasic3 hp-1")]
	[InlineData("ID_MermaidReef", "ID_Caravel", 0, "5", "AssignDamage,TakeDamage,Medic", "ManKindShipMaster0 hp+2, *-1, MermaidBasic3 sunk")]
	[InlineData("ID_HydraLair", "ID_Caravel", 0, "6", "AssignDamage,TakeDamage,Medic,Stats", "ManKindShipMaster0 hp+1, ManKindShipMaster0 a+1, HydraMaster3 hp-2, HydraMaster3 +StunnedModifier, HydraMaster3 +NotTargetForEnemyModifier, HydraMaster3 [6]>[], HydraMaster3 None>Stunned")]
	[InlineData("ID_MermaidReef", "ID_Caravel", 1, "2", "Medic", "ManKindShipMaster0 hp+2")]
	[InlineData("ID_MermaidReef", "ID_Caravel", 1, "_6", "Medic,Medic", "ManKindShipMaster0 hp+4, BoatBasic1 hp+1")]
	[InlineData("ID_MermaidReef", "ID_Longboat", 0, "3", "AssignDamage,TakeDamage,PinDownAction", "MermaidBasic3 hp-1, MermaidBasic3 +PinDownModifier")]
	[InlineData("ID_MermaidReef", "ID_Longboat", 0, "4", "AssignDamage,TakeDamage,Bleeding", "MermaidBasic3 hp-1, MermaidBasic3 +BleedingModifier")]
	[InlineData("ID_MermaidReef", "ID_Longboat", 1, "1", "SummonAction", "pending []>[6]")]
	[InlineData("ID_MermaidReef", "ID_Longboat", 1, "4", "ChangeDiceValueAction", "MermaidBasic3 [6]>[5]")]
	[InlineData("ID_MermaidReef", "ID_Longboat", 1, "6", "ExtraSalvo", "ManKindShipMaster0 hp+2, *-1, MermaidBasic3 sunk")]
	public void PlayerActions_TheDiceDroppedOnAShipsAction_RunItsEffects_OnTheTargetsClicked(string scenarioId, string shipRawId, int actionIndex, string faces, string effects, string changes)
	{
		CombatPlayer player = Start(scenarioId, faces.Replace("_", ""));
		CombatData data = player.Fsm.CombatData;
		player.Roll();
		Assert.True(player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest));
		CombatEntityData ship = data.KindDatas[0].CombatEntities.Single(entity => entity.RawId == shipRawId);
		data.KindDatas[0].CombatEntities[0].Health.CurrentHealth -= 6;
		for (int slot = 0; slot < faces.Length; slot++)
		{
			if (faces[slot] != '_')
			{
				player.DragAndDrop(player.FreeDice().First(die => die.DiceValue == faces[slot] - '0'), player.ActionSlot(ship, actionIndex, slot));
			}
		}
		var ran = new List<EffectCombatState>();
		Dictionary<string, object[]> before = null;
		Dictionary<string, object[]> after = null;
		player.Fsm.DidSwitchStateEvent += (previous, next) =>
		{
			if (data.CombatPhase == CombatPhaseType.ExecuteAction && after == null && next is EffectCombatState effect && effect.ActionCoordinate.CombatEntityId == ship.ID && !ran.Contains(effect))
			{
				before = before ?? Snapshot(data);
				ran.Add(effect);
			}
			if (before != null && after == null && (next is ClearActivityCombatState || next is ZalroTia.HereBeDragons.Logic.Combat.Phase.EndCombatState))
			{
				after = Snapshot(data);
			}
		};
		player.IsPassive = true;
		player.EndAssign();

		Assert.True(player.PlayUntil(() => after != null));

		Assert.Equal(effects, string.Join(",", ran.Select(effect => effect.GetType().Name.Replace("EffectCombatState", "").Replace("CombatState", ""))));
		AssertChanges(changes, Changes(before, after));
		Assert.True(player.WaitUntil(() => Board(data) == Shown(player, data), 600));
		Assert.Empty(EngineLoop.Exceptions);
	}

	// The AI plays the monsters and the environment on the faces the scenario's dice config gives (a group a turn, the
	// last for the turns after) while the fleet lets its dice be: the state's first run that changes anything changes
	// the sea so, and the board shows it. The hydra heads' hive stuns a head at no health instead of sinking it.
	[Theory]
	[InlineData("ID_MermaidReef", "3333333", "PoisonDamageActionEffectCombatState", "BoatBasic1 +PoisonedModifier")]
	[InlineData("ID_MermaidReef", "3333333", "ApplyPoisonSkillEffectState", "BoatBasic1 hp-2")]
	[InlineData("ID_MermaidReef", "4444444", "SeduceActionCombatState", "BoatBasic1 +SeduceModifier")]
	[InlineData("ID_MermaidReef", "4444444", "SkipSalvoEffectCombatState", "MermaidBasic2 None>Skip, MermaidBasic3 None>Skip", 2)]
	[InlineData("ID_MermaidReef", "3333333", "LifeLinkCombatState", "MermaidBasic3 hp+3", 3)]
	[InlineData("ID_HydraLair", "1111111", "SpawnEntityEffectCombatState", "SnotBasic10 came")]
	[InlineData("ID_HydraLair", "3333333", "SummonActionCombatState", "pending []>[3]")]
	[InlineData("ID_HydraLair", "6666666", "KillAllActionEffectCombatState", "SnotBasic5 sunk")]
	[InlineData("ID_HydraLair", "1111111", "StunnedResolverCombatState", "HydraMaster3 +NotTargetForEnemyModifier, HydraMaster3 [1]>[], HydraMaster3 None>Stunned")]
	[InlineData("ID_HydraLair", "1111111 1111111 6666666", "StunnedEndActionEffectCombatState", "HydraMaster3 -StunnedModifier, HydraMaster3 Stunned>None")]
	public void MonsterActions_TheAIsDiceRunTheMonstersEffects_OnTheFleet(string scenarioId, string faces, string stateName, string changes, int seed = 1)
	{
		CombatPlayer player = Start(scenarioId, faces, seed);
		player.IsPassive = true;
		CombatData data = player.Fsm.CombatData;
		string changed = null;
		Watch(player, stateName, result => changed = result);

		Assert.True(player.PlayUntil(() => changed != null || _game.Host.SceneName != "scn_combat" || data.CurrentTurn > 5));

		Assert.Equal(changes, changed);
		Assert.True(player.WaitUntil(() => Board(data) == Shown(player, data), 600));
		Assert.Empty(EngineLoop.Exceptions);
	}

	// The mermaid's lure takes the die the player put on the guns of the caravel (battered: the weakest ship, her
	// target), and a die of 5 or more heals her.
	[Fact]
	public void DiceRemoval_TheMermaidsLureTakesTheDieOffTheCaravelsGuns()
	{
		CombatPlayer player = Start("ID_MermaidReef", "5555555", 4);
		player.Roll();
		Assert.True(player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest));
		CombatEntityData caravel = player.Fsm.CombatData.KindDatas[0].CombatEntities[0];
		caravel.Health.CurrentHealth = 4;
		player.DragAndDrop(player.FreeDice()[0], player.AttackSlot(caravel, 0));
		string changed = null;
		Watch(player, "DiceRemoveActionEffectCombatState", result => changed = result);
		player.IsPassive = true;
		player.EndAssign();

		Assert.True(player.PlayUntil(() => changed != null || player.Fsm.CurrentState is ZalroTia.HereBeDragons.Logic.Combat.Phase.EndCombatState));

		AssertChanges("ManKindShipMaster0 a-1, ManKindShipMaster0 [5]>[], * hp+1", changed);
		Assert.Null(player.AttackSlot(caravel, 0).GetDiceController());
		Assert.Empty(EngineLoop.Exceptions);
	}

	// The last stand's snotlings swarm: at the end of the turn the shoal's health is shared out evenly, the battered one
	// healed by what the grown one gives up.
	[Fact]
	public void Swarm_TheSnotlingsShareTheirHealth_AtTheEndOfTheTurn()
	{
		CombatPlayer player = Start("ID_LastStand", "5555555");
		player.IsPassive = true;
		List<CombatEntityData> snotlings = player.Fsm.CombatData.KindDatas[1].CombatEntities.Where(entity => entity.RawId == "ID_Snotling").ToList();
		// As the turn ends, one of them is battered and the other has grown.
		player.Fsm.DidSwitchStateEvent += (previous, next) =>
		{
			if (next is EndTurnCombatState && !(previous is SwarmCombatState))
			{
				snotlings[0].Health.CurrentHealth = 1;
				snotlings[1].Health.MaximalHealth = 3;
				snotlings[1].Health.CurrentHealth = 3;
			}
		};
		string changed = null;
		Watch(player, "SwarmCombatState", result => changed = result);

		Assert.True(player.PlayUntil(() => changed != null || player.Fsm.CombatData.CurrentTurn > 1));

		Assert.Equal(snotlings[0].ID + " hp+1, " + snotlings[1].ID + " hp-1", changed);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// The reef's prolog teaches the fleet the decrease (the first campaign's prolog took it away): dragged onto a die
	// while assigning, it lowers the die by one for its cost.
	[Fact]
	public void CommandPoints_TheDecreaseLearnedAtTheReef_LowersADie_ForItsCost()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_MermaidReef");
		CombatData data = player.Fsm.CombatData;
		MankindData mankind = (MankindData)data.KindDatas[0];
		Assert.True(player.PlayUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest && data.CurrentTurn == 1));
		int points = mankind.CommandPoints.CurrentCommandPoints;
		int cost = mankind.CommandPointsAbilityForType(CommandPointsAbilityType.DecreaseDiceValue).ActivateCost;
		UI_FreeDicePool pool = player.Find<UI_FreeDicePool>();
		UI_DiceController die = player.FreeDice().First(controller => controller.DiceValue > 1);
		int dieIndex = pool.GetDiceIndexForDiceController(die);
		int value = die.DiceValue;
		UI_CommandPointsView view = player.Find<UI_CommandPointsView>();
		var slots = CombatPlayer.Field<Dictionary<int, UI_DiceCommandPointSlot>>(view, "_slotfreeDicePoolIdToCommandPointslots");

		player.UseCommandPoints(CommandPointsAbilityType.DecreaseDiceValue, slots[pool.GetSlotIndexForDiceController(die)]);

		Assert.True(player.WaitUntil(() => mankind.CommandPoints.CurrentCommandPoints == points - cost && player.HumanRequest is ChooseOperationInAssignDiceRequest));
		Assert.Equal(value - 1, data.FreeDicePoolData[dieIndex].Value);
		Assert.Equal((points - cost).ToString(), view.CommandPointsValue.text);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// Reports the changes of the first run of the named state (a monster's, where it is an action's effect) that changes
	// anything (a run without a target or a die to take is passed over).
	private static void Watch(CombatPlayer player, string stateName, Action<string> report)
	{
		CombatData data = player.Fsm.CombatData;
		BaseState watched = null;
		BaseState caller = null;
		Dictionary<string, object[]> before = null;
		player.Fsm.DidSwitchStateEvent += (previous, next) =>
		{
			if (watched == null && next?.GetType().Name == stateName && !(next is EffectCombatState effect && effect.ActionCoordinate.KindId == KindID.First))
			{
				(watched, caller, before) = (next, previous, Snapshot(data));
			}
			else if (watched != null && caller != null && next == caller)
			{
				string changes = Changes(before, Snapshot(data));
				watched = changes == "" ? null : watched;
				caller = null;
				if (changes != "")
				{
					report(changes);
				}
			}
		};
	}

	// The scenario (its dice fixed by its config, a group of faces a turn, the last for the turns after), up to the roll.
	private CombatPlayer Start(string scenarioId, string faces, int seed = 1)
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start(scenarioId == "ID_MermaidReef" ? "ID_BeforeCampaign1" : "ID_Campaign2", scenarioId, seed);
		string[] turns = faces.Split(' ');
		List<DiceConfig> configs = _game.Host.Resolve<CampaignManager>().GetCurrentScenarioData().DiceConfig;
		configs.Clear();
		for (int turn = 0; turn < turns.Length; turn++)
		{
			configs.Add(new DiceConfig(turn == turns.Length - 1 ? -1 : turn, turns[turn].Select(face => face - '0').ToList()));
		}
		Assert.True(player.WaitUntil(() => player.HumanRequest is RollingDiceRequest));
		return player;
	}

	// The changes, where * stands for one change's entity and stat that chance picks.
	private static void AssertChanges(string expected, string changes)
	{
		Assert.Matches("^" + Regex.Escape(expected).Replace("\\*", "[^,]*") + "$", changes);
	}

	// Each entity's health, attack, defence, modifiers, dice and salvo, and the dice waiting for the next roll.
	private static Dictionary<string, object[]> Snapshot(CombatData data)
	{
		Dictionary<string, object[]> snapshot = data.KindDatas.SelectMany(kind => kind.CombatEntities).ToDictionary(entity => entity.ID, entity => new object[]
		{
			entity.Health.CurrentHealth, entity.Attack(), entity.Defence(), entity.BaseModifiers.Select(modifier => modifier.GetType().Name).ToList(),
			Dice(entity.Actions.SelectMany(action => action.Activities).Select(activity => activity.Activator).Concat(entity.ExtendedAttacks ?? new List<DiceActivator>())
				.Concat(entity.ExtendedDefences ?? new List<DiceActivator>()).SelectMany(activator => activator.DiceAssigned)), entity.SalvoForbidden.ToString()
		});
		snapshot["pending"] = new object[] { 0, 0, 0, new List<string>(), Dice(data.PendingDicePool), "" };
		return snapshot;
	}

	private static string Dice(IEnumerable<HBDDiceData> dice)
	{
		return "[" + string.Join(",", dice.Where(die => die != null).Select(die => die.Value)) + "]";
	}

	// What changed: the entities sunk or come, each one's health, attack and defence, the modifiers it got or lost, its
	// dice and its salvo.
	private static string Changes(Dictionary<string, object[]> before, Dictionary<string, object[]> after)
	{
		var changes = new List<string>();
		foreach (string id in before.Keys.Union(after.Keys))
		{
			if (!after.ContainsKey(id) || !before.ContainsKey(id))
			{
				changes.Add(id + (after.ContainsKey(id) ? " came" : " sunk"));
				continue;
			}
			object[] was = before[id];
			object[] now = after[id];
			string[] names = { "hp", "a", "d" };
			for (int i = 0; i < 3; i++)
			{
				if ((int)now[i] != (int)was[i])
				{
					changes.Add(id + " " + names[i] + ((int)now[i] - (int)was[i]).ToString("+0;-0"));
				}
			}
			var wasModifiers = (List<string>)was[3];
			var nowModifiers = (List<string>)now[3];
			changes.AddRange(nowModifiers.Where((name, i) => nowModifiers.Take(i + 1).Count(n => n == name) > wasModifiers.Count(n => n == name)).Select(name => id + " +" + name));
			changes.AddRange(wasModifiers.Where((name, i) => wasModifiers.Take(i + 1).Count(n => n == name) > nowModifiers.Count(n => n == name)).Select(name => id + " -" + name));
			for (int i = 4; i < 6; i++)
			{
				if (!Equals(now[i], was[i]))
				{
					changes.Add(id + " " + was[i] + ">" + now[i]);
				}
			}
		}
		return string.Join(", ", changes);
	}

	// Each entity's health and the modifiers the board gives a badge.
	private static string Board(CombatData data)
	{
		return string.Join(" | ", data.KindDatas.SelectMany(kind => kind.CombatEntities).Select(entity => entity.ID + " hp" + entity.Health.CurrentHealth + " "
			+ string.Join("/", entity.BaseModifiers.Where(modifier => !(modifier is ZalroTia.HereBeDragons.Data.Action.ActionModifier.SalvoModifier
				|| modifier is ZalroTia.HereBeDragons.Data.Action.ActionModifier.NotTargetForEnemyModifier || modifier is ZalroTia.HereBeDragons.Data.Action.ActionModifier.StunnedModifier))
				.Select(modifier => modifier.GetType().Name))));
	}

	// What the board shows of each entity: its health over it and its modifiers' badges.
	private static string Shown(CombatPlayer player, CombatData data)
	{
		return string.Join(" | ", data.KindDatas.SelectMany(kind => kind.CombatEntities).Select(entity =>
		{
			UI_CombatEntityStickedStats stats;
			try { stats = player.KindManager(entity).GetCombatEntityStats(entity.ID).UICombatEntityStickedStats; } catch (KeyNotFoundException) { return entity.ID + " unseen"; }
			return entity.ID + " hp" + stats.UIHealth.HealthText.text + " " + string.Join("/", entity.BaseModifiers.Select(modifier => modifier.GetType())
				.Where(type => stats.GetModifierPanel(type, null).Count > 0).Select(type => type.Name));
		}));
	}
}
