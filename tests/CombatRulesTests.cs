// Tests of StandardCombatRules, the rules the combat jobs rest on, each group on a CombatData that CombatDataFactory
// builds from a shipped scenario: damage and defence, death, heal, poison, seduce, pin down, stun, spawn and summon,
// dice changes and removal, command points, initiative.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenject;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

public class CombatRulesTests : IDisposable
{
	/// <summary>
	/// Every rules call takes the CombatData it works on as its last argument, so each test's state
	/// lives in _data.
	/// </summary>
	private readonly StandardCombatRules _rules = new StandardCombatRules();
	/// <summary>
	/// D6(n) builds a die showing n. The tests use it to put known values into slots and pools.
	/// </summary>
	private readonly HBDDiceDataFactory _dice = new HBDDiceDataFactory();
	private GameTestHost _game;
	/// <summary>
	/// A child of the host's container. Bindings added in Begin stay out of the host, and resolving
	/// falls back to the host's own bindings.
	/// </summary>
	private DiContainer _container;
	private CombatData _data;

	public void Dispose()
	{
		// Only Begin sets _game. The null check lets Dispose run even if a test stops before Begin
		// has built the host.
		_game?.Dispose();
	}

	// MermaidReef: Caravel (attack 3, defence 1) and Longboat (attack 1) against Mermaids (7 HP, attack 1, defence 1).
	[Fact]
	public void Salvo_SubtractsDefenceOncePerVolley_AndNeverDealsLessThanZero()
	{
		Begin("ID_BeforeCampaign1", "ID_MermaidReef");
		CombatEntityData caravel = Entity(KindID.First, 0), longboat = Entity(KindID.First, 1), mermaid = Entity(KindID.Second, 0);
		_data.Salvos.Add(new InteractionCoordinate(KindID.First, caravel.ID, KindID.Second, mermaid.ID));
		_data.Salvos.Add(new InteractionCoordinate(KindID.First, longboat.ID, KindID.Second, mermaid.ID));
		_data.Salvos.Add(new InteractionCoordinate(KindID.Second, mermaid.ID, KindID.First, caravel.ID));
		// With defence 3, the mermaid's attack of 1 would come to −2. The second hit shows it is
		// held at 0.
		caravel.BaseDefence = 3;

		// Salvo(0, 1) resolves the first two salvo entries as one volley on the mermaid. Salvo(2,
		// 2) resolves the mermaid's own salvo alone.
		_rules.Salvo(0, 1, _data);
		_rules.Salvo(2, 2, _data);

		// The combined volley is caravel 3 plus longboat 1, less the mermaid's defence 1 taken
		// once: 3 + 1 − 1 = 3. The mermaid's volley gives 1 − 3, held at 0.
		Assert.Equal(new[] { 3 + 1 - 1, 0 }, _data.Hits.Select(h => h.Damages));
		Assert.Equal(3 + 1 + 1 - 1, _rules.GetSalvoDamage(mermaid, longboat, _data));
		// ResolveHits applies the queued hits to health. Both targets survive, so both hits come
		// back as alive.
		List<Hit> alive = _rules.ResolveHits(new List<Hit>(), new List<Hit>(), _data);
		Assert.Equal(2, alive.Count);
		// The mermaid drops from 7 to 4. The caravel's 0-damage hit leaves its 12 untouched.
		Assert.Equal((7 - 3, 12), (mermaid.Health.CurrentHealth, caravel.Health.CurrentHealth));
	}

	[Fact]
	public void Hit_KillsAtZeroHealth_AndTheLastKillEndsTheCombatForTheOtherSide()
	{
		Begin("ID_BeforeCampaign1", "ID_FirstBlood");
		CombatEntityData shark = Entity(KindID.Second, 0);
		var attack = new InteractionCoordinate(KindID.First, Entity(KindID.First, 0).ID, KindID.Second, shark.ID);
		var dead = new List<Hit>();
		// 15 damage leaves the shark at 1, so it starts this scenario at 16. Nothing lands in
		// dead.
		_rules.DamageOne(attack, 15, _data);
		_rules.ResolveHits(dead, new List<Hit>(), _data);
		Assert.Empty(dead);
		Assert.Equal(1, shark.Health.CurrentHealth);

		_data.Hits.Clear();
		// Two hits are queued. The 1 takes the shark to 0, and health stays at 0 after the 4. Only
		// the first hit is reported dead, and the resolved count is 1.
		_rules.DamageOne(attack, 1, _data);
		_rules.DamageOne(attack, 4, _data);
		_rules.ResolveHits(dead, new List<Hit>(), _data);
		Assert.Same(_data.Hits[0], Assert.Single(dead));
		Assert.Equal((0, 1), (shark.Health.CurrentHealth, _data.HitsDamagesResolved));
		// The combat is not finished while the dead shark is still in its kind's list. Moving it
		// to the cemetery and killing it empties the list, which ends the combat with the First
		// kind as winner.
		Assert.False(_rules.IsCombatFinished(_data));

		_rules.MoveToCementary(KindID.Second, shark.ID, _data);
		_rules.KillEntities(dead, _data);
		Assert.Empty(_data.KindDataForID(KindID.Second).CombatEntities);
		Assert.True(_data.IsInCementry(shark));
		Assert.True(_rules.IsCombatFinished(_data));
		Assert.Equal(KindID.First, _rules.KindIdWinner(_data));
		Assert.True(_rules.IsCombatWin(_data));
	}

	[Fact]
	public void Heal_IsQueuedUntilResolved_CappedAtMaximum_AndCuresPoison()
	{
		Begin("ID_BeforeCampaign1", "ID_FirstBlood");
		CombatEntityData caravel = Entity(KindID.First, 0);
		var self = new InteractionCoordinate(KindID.First, caravel.ID, KindID.First, caravel.ID);
		// An entity at full health is not a heal target. Its health is lowered to 5 next so the
		// heal has room.
		Assert.False(_rules.IsEntityForHeal(caravel));
		caravel.Health.CurrentHealth = 5;
		_rules.AddPoison(KindID.First, caravel.ID, 1, 3, _data);

		// Heal only queues the amount, so health is still 5. ResolveHeals applies it (5 + 4 = 9)
		// and also marks the poison modifier expired.
		_rules.Heal(self, 4, _data);
		Assert.Equal(5, caravel.Health.CurrentHealth);
		_rules.ResolveHeals(_data);
		Assert.Equal(9, caravel.Health.CurrentHealth);
		Assert.True(caravel.BaseModifiers.OfType<PoisonedModifier>().Single().IsExpired);

		// At 9 health, only 3 of a 10-point heal fit, which puts the caravel's maximum at 12.
		Assert.Equal(3, _rules.PossibleHealthToAdd(10, KindID.First, caravel.ID, _data));
		// Clearing Heals leaves the 10-point heal as the only queued one. It resolves to 9 + 10,
		// capped at 12.
		_data.Heals.Clear();
		_rules.Heal(self, 10, _data);
		_rules.ResolveHeals(_data);
		Assert.Equal(12, caravel.Health.CurrentHealth);
	}

	[Fact]
	public void Poison_DealsItsDamageEachTurn_AndExpiresAfterItsDuration()
	{
		Begin("ID_BeforeCampaign1", "ID_FirstBlood");
		CombatEntityData shark = Entity(KindID.Second, 0);
		// With no poison on the kind, ApplyPoison reports nothing applied.
		Assert.False(_rules.ApplyPoison(KindID.Second, _data));
		_rules.AddPoison(KindID.Second, shark.ID, 2, 2, _data);
		var ids = new List<string> { shark.ID };

		// Trace of a two-turn poison. Turn one deals 2 and ExpirePoison returns no one. Turn two
		// deals 2 again and ExpirePoison returns the shark, removing its modifier.
		Assert.True(_rules.ApplyPoison(KindID.Second, _data));
		Assert.Empty(_rules.ExpirePoison(KindID.Second, ids, null, _data));
		Assert.True(_rules.ApplyPoison(KindID.Second, _data));
		Assert.Equal(new[] { shark.ID }, _rules.ExpirePoison(KindID.Second, ids, null, _data));

		Assert.Equal(new[] { 2, 2 }, _data.Hits.Select(h => h.Damages));
		Assert.All(_data.Hits, h => Assert.Equal(shark.ID, h.DestinationCoordinate.combatEntityId));
		Assert.DoesNotContain(shark.BaseModifiers, m => m is PoisonedModifier);
		Assert.False(_rules.InAnySkillEffectToApply(KindID.Second, _data));
	}

	// Seduce swaps a target's action for the RemoveSeduce action until it is removed or expires.
	[Fact]
	public void Seduce_SwapsTheNextUnseducedAction_UntilRemovedOrExpired()
	{
		Begin("ID_BeforeCampaign1", "ID_MermaidReef");
		CombatEntityData caravel = Entity(KindID.First, 0);
		List<BaseAction> own = caravel.Actions.ToList();
		CombatActionDataFactory actions = Resolve<CombatActionDataFactory>();
		CombatActionData removeSeduce1 = actions.GetConcreteData(CombatActionDataFactory.RemoveSeduceId);
		// Each seduce is given its own RemoveSeduce action to put into the caravel's action list.
		CombatActionData removeSeduce2 = actions.GetConcreteData(CombatActionDataFactory.RemoveSeduceId);

		Assert.True(_rules.AddSeduceEffect(KindID.First, caravel.ID, removeSeduce1, _data));
		Assert.True(_rules.AddSeduceEffect(KindID.First, caravel.ID, removeSeduce2, _data));
		// The first seduce replaces action 0. The second skips that seduced slot and replaces
		// action 1. Action 2 is untouched.
		Assert.Equal(new BaseAction[] { removeSeduce1, removeSeduce2, own[2] }, caravel.Actions);
		Assert.True(_rules.InAnySkillEffectToApply(KindID.First, _data));

		// Removing the seduce at index 1 puts own[1] back. A second removal at the same index
		// finds nothing and returns false.
		Assert.True(_rules.RemoveSeduceEffect(KindID.First, caravel.ID, 1, _data));
		Assert.False(_rules.RemoveSeduceEffect(KindID.First, caravel.ID, 1, _data));
		Assert.Equal(new BaseAction[] { removeSeduce1, own[1], own[2] }, caravel.Actions);

		// Only one SeduceModifier remains, and it is given a duration of 2. The first
		// ApplySeduceEffect keeps it; the second expires it, restoring the whole original list and
		// dropping the modifier.
		caravel.BaseModifiers.OfType<SeduceModifier>().Single().Duration = 2;
		_rules.ApplySeduceEffect(KindID.First, _data);
		Assert.Same(removeSeduce1, caravel.Actions[0]);
		_rules.ApplySeduceEffect(KindID.First, _data);
		Assert.Equal(own, caravel.Actions);
		Assert.DoesNotContain(caravel.BaseModifiers, m => m is SeduceModifier);
	}

	[Fact]
	public void PinDown_TakesOnceOnly_AndIsRemovedOnlyOnceExpired()
	{
		Begin("ID_BeforeCampaign1", "ID_FirstBlood");
		CombatEntityData caravel = Entity(KindID.First, 0), shark = Entity(KindID.Second, 0);
		var source = new ActionCoordinate { KindId = KindID.First, CombatEntityId = caravel.ID };
		var pinDown = new PinDownActionEffect(ActionRangeType.Any, ActionScopeType.Enemy, 1);

		Assert.True(_rules.AddPinDown(source, pinDown, KindID.Second, shark.ID, _data));
		// Pinning an entity that is already pinned down is refused.
		Assert.False(_rules.AddPinDown(source, pinDown, KindID.Second, shark.ID, _data));
		Assert.True(shark.IsPinedDown);
		// Before ApplyPinDown has run, the pin down is not expired: RemovePinDown frees no one and
		// no effect is pending.
		Assert.Empty(_rules.RemovePinDown(KindID.Second, null, _data));
		Assert.False(_rules.InAnySkillEffectToApply(KindID.Second, _data));

		// After ApplyPinDown, the kind has an effect to apply. RemovePinDown then returns the
		// shark and clears its pinned state.
		_rules.ApplyPinDown(KindID.Second, _data);
		Assert.True(_rules.InAnySkillEffectToApply(KindID.Second, _data));
		Assert.Equal(new[] { shark.ID }, _rules.RemovePinDown(KindID.Second, null, _data));
		Assert.False(shark.IsPinedDown);
	}

	// HydraLair: the two Hydra heads form a hive. A head at zero health is stunned (the hive's actions replace its
	// own) until the stun ends, or until the last head falls: then the whole hive dies.
	[Fact]
	public void HiveMember_IsStunnedAtZeroHealth_UntilTheStunEndsOrTheWholeHiveFalls()
	{
		Begin("ID_Campaign2", "ID_HydraLair");
		CombatEntityData head1 = Entity(KindID.Second, 0), head2 = Entity(KindID.Second, 1);
		List<string> ownActions = head1.Actions.Select(a => a.Name).ToList();
		var dead = new List<Hit>();
		var stunned = new List<Hit>();
		// A 9-point hit takes head1 to zero. head2 still stands, so head1 is stunned rather than
		// dead, and the same Hit shows up in both stunned and alive.
		_data.Hits.Add(new Hit(KindID.Second, head1.ID, 9));
		List<Hit> alive = _rules.ResolveHits(dead, stunned, _data);

		Assert.Empty(dead);
		Assert.Same(Assert.Single(stunned), Assert.Single(alive));
		Assert.Contains(head1.BaseModifiers, m => m is StunnedModifier);
		var instant = new List<ActionCoordinate>();
		// The stunned head's actions become the hive's two actions and its salvo is forbidden.
		// Action 1 (ID_HydraScream) is listed as instant, and RemoveInstantlyStunnedActions drops
		// it, leaving ID_HydraRegrow.
		_rules.ResolveStunnedHits(Resolve<CombatActionDataFactory>(), stunned, instant, _data);
		Assert.Equal(new[] { "ID_HydraRegrow", "ID_HydraScream" }, head1.Actions.Select(a => a.Name));
		Assert.Equal(SalvoForbiddenType.Stunned, head1.SalvoForbidden);
		Assert.Equal(1, Assert.Single(instant).ActionIndex);
		_rules.RemoveInstantlyStunnedActions(instant, _data);
		Assert.Equal(new[] { "ID_HydraRegrow" }, head1.Actions.Select(a => a.Name));

		var regrow = new ActionCoordinate { KindId = KindID.Second, CombatEntityId = head1.ID };
		// Ending the stun in two steps, then healing 2, restores the head's own actions and its
		// salvo. Its health goes from 0 to 2.
		_rules.ApplyStunnedEndBeginning(regrow, _data);
		_rules.ApplyStunnedEndFinishing(regrow, Resolve<CombatEntityDataFactory>(), _data);
		_rules.Heal(new InteractionCoordinate(KindID.Second, head1.ID, KindID.Second, head1.ID), 2, _data);
		_rules.ResolveHeals(_data);
		Assert.DoesNotContain(head1.BaseModifiers, m => m is StunnedModifier);
		Assert.Equal((SalvoForbiddenType.None, 2), (head1.SalvoForbidden, head1.Health.CurrentHealth));
		Assert.Equal(ownActions, head1.Actions.Select(a => a.Name));

		_data.Hits.Clear();
		// head2 takes 7. With head1 standing at 2, nothing is reported dead.
		_data.Hits.Add(new Hit(KindID.Second, head2.ID, 7));
		_rules.ResolveHits(dead, new List<Hit>(), _data);
		Assert.Empty(dead);
		_data.Hits.Clear();
		// head1's 2 points bring it back to zero. No head is left standing, so both heads are
		// reported dead, in list order, and none is stunned.
		_data.Hits.Add(new Hit(KindID.Second, head1.ID, 2));
		stunned.Clear();
		_rules.ResolveHits(dead, stunned, _data);
		Assert.Empty(stunned);
		Assert.Equal(new[] { head1.ID, head2.ID }, dead.Select(h => h.DestinationCoordinate.combatEntityId));
	}

	// A spawn adds a new entity of the table to the kind and places it on the board, up to three entities a kind;
	// a summon adds dice to the pending pool, which join the next roll's free pool.
	[Fact]
	public void Spawn_AddsAnEntityUpToThreeAKind_AndSummonAddsPendingDice()
	{
		Begin("ID_Campaign2", "ID_HydraLair");
		KindData monsters = _data.KindDataForID(KindID.Second);
		ScenarioData scenario = Resolve<CampaignManager>().GetCurrentScenarioData();
		CombatEntityDataFactory entities = Resolve<CombatEntityDataFactory>();
		CombatBoardFactory board = Resolve<CombatBoardFactory>();
		CombatEntityData spawned;

		// The kind already holds three entities, so the spawn is refused.
		Assert.False(_rules.AddCombatEntity(KindID.Second, "ID_Snotling", entities, board, _data, scenario, out spawned));
		// Killing the entity at index 2 frees a place. An unknown entity ID is still refused,
		// while a known one is added at index 2.
		_rules.KillEntities(new List<Hit> { new Hit(KindID.Second, Entity(KindID.Second, 2).ID, 2) }, _data);
		Assert.False(_rules.AddCombatEntity(KindID.Second, "ID_NoSuchEntity", entities, board, _data, scenario, out spawned));
		Assert.True(_rules.AddCombatEntity(KindID.Second, "ID_Snotling", entities, board, _data, scenario, out spawned));

		Assert.Same(spawned, monsters.CombatEntities[2]);
		Assert.Same(monsters, spawned.KindOwner);
		_data.CombatBoardData.GetCombatEntityOrigin(spawned, out int column, out int row);
		Assert.True(column >= 0 && row >= 0);

		// Two pending dice of 6 are added. The count to roll for the free pool falls by 2, since
		// pending dice fill those places.
		_rules.AddDiceToPending(6, 2, _dice, _data);
		Assert.Equal(_data.AllCombatEntitesWithDiceRequirements() - 2, _rules.GetDiceCountToRollForFreeDicePool(_data));
		// A rolled 3 joins the pool first, the pending 6s after it, and the pending pool empties.
		_rules.AddDiceToFreeDicePool(new[] { 3 }, _dice, _data);
		Assert.Equal(new[] { 3, 6, 6 }, _data.FreeDicePoolData.Select(d => d.Value));
		Assert.Empty(_data.PendingDicePool);
	}

	// A dice change wraps a value past a face to the other end; a die whose new value no longer meets its slot is
	// freed. Dice removal finds an assigned stats die and clears its slot.
	[Fact]
	public void DiceChange_WrapsOrFreesAssignedDice_AndDiceRemovalClearsTheSlot()
	{
		Begin("ID_BeforeCampaign1", "ID_FirstBlood");
		CombatEntityData caravel = Entity(KindID.First, 0);
		List<HBDDiceData> broadside = caravel.Actions[0].Activities[0].Activator.DiceAssigned;
		List<HBDDiceData> surgeon = caravel.Actions[1].Activities[0].Activator.DiceAssigned;
		// Broadside holds a 6 and the surgeon slot holds a 2, so one change of +1 shows both
		// outcomes.
		broadside[0] = _dice.D6(6);
		surgeon[0] = _dice.D6(2);
		var target = new InteractionCoordinate(KindID.Second, Entity(KindID.Second, 0).ID, KindID.First, caravel.ID);

		// +1 wraps the 6 round to 1, which stays assigned. The 2 becomes 3, which no longer meets
		// the surgeon slot, so that die is freed. The freed die's coordinate (action 1, die 0) and
		// new value 3 are returned.
		Dictionary<DiceCoordinate, int> freed = _rules.ChangeAllDiceValues(new List<InteractionCoordinate> { target }, 1, _data);

		Assert.Equal(1, broadside[0].Value);
		Assert.Null(surgeon[0]);
		KeyValuePair<DiceCoordinate, int> surgeonDie = Assert.Single(freed);
		Assert.Equal(3, surgeonDie.Value);
		Assert.Equal((1, 0), (((ActionDiceCoordinateDetails)surgeonDie.Key.DiceCoordinateDetails).ActionIndex, ((ActionDiceCoordinateDetails)surgeonDie.Key.DiceCoordinateDetails).DiceIndex));

		caravel.ExtendedAttacks[0].DiceAssigned[0] = _dice.D6(5);
		var found = new List<DiceCoordinate>();
		var remove = new DiceRemoveActionEffect(ActionRangeType.Any, ActionScopeType.Enemy, new List<DiceRemoveType> { DiceRemoveType.Defence, DiceRemoveType.Attack });
		// The removal looks for defence and attack dice. Only the extended attack's 5 is assigned,
		// so it is the single die found, and RemoveDice empties that slot.
		_rules.ApplyDiceRemove(new ActionCoordinate { KindId = KindID.Second, CombatEntityId = target.SourceCombatId }, KindID.First, caravel.ID, remove, found, _data);
		StatsDiceCoordinateDetails attackDie = (StatsDiceCoordinateDetails)Assert.Single(found).DiceCoordinateDetails;
		Assert.True(attackDie.IsAttack);
		_rules.RemoveDice(found[0], _data);
		Assert.Null(caravel.ExtendedAttacks[0].DiceAssigned[0]);
	}

	// Command points come by time (every FrequencyIncreasingCommandPoints turns) and by monster kills (one a hive);
	// a chest die costs one, refused without the points.
	[Fact]
	public void CommandPoints_ComeByTimeAndMonsterKills_AndAChestDieCostsOne()
	{
		Begin("ID_Campaign2", "ID_HydraLair");
		var mankind = (MankindData)_data.KindDataForID(KindID.First);
		// Turns 0, 2, 3 and 4 give 0, 1, 0 and 1 points.
		Assert.Equal(new[] { 0, 1, 0, 1 }, new[] { 0, 2, 3, 4 }.Select(turn =>
		{
			_data.CurrentTurn = turn;
			return _rules.GetNumberOfIncreaseCommandPointsByTime(_data);
		}));
		// Three monsters and one human ship fall. The two heads of the hive count once and the
		// third monster once; the ship adds nothing, which gives 2.
		var dead = new List<Hit>
		{
			new Hit(KindID.Second, Entity(KindID.Second, 0).ID, 7), new Hit(KindID.Second, Entity(KindID.Second, 1).ID, 7),
			new Hit(KindID.Second, Entity(KindID.Second, 2).ID, 2), new Hit(KindID.First, Entity(KindID.First, 2).ID, 4)
		};
		foreach (Hit hit in dead)
		{
			_rules.MoveToCementary(hit.DestinationCoordinate.KindId, hit.DestinationCoordinate.combatEntityId, _data);
		}
		Assert.Equal(2, _rules.GetNumberOfCommandPointsByKilling(dead, _data));

		// Set-up: no points, one chest slot, and a 4 in the free pool.
		mankind.CommandPoints.CurrentCommandPoints = 0;
		mankind.ChestDicePool.ChangeSlotsCount(1);
		_rules.AddDiceToFreeDicePool(new[] { 4 }, _dice, _data);
		var pool = new DiceCoordinate(DiceSlotType.FreeDicePool, KindID.First);
		var chest = new DiceCoordinate(DiceSlotType.ChestPool, KindID.First);
		// Moving a die to the chest is refused at 0 points. With one point the move is allowed and
		// costs it (1 → 0). The 4 lands in chest slot 0 and its free slot becomes null.
		Assert.False(_rules.IsAddDiceToChestPossible(pool, chest, _data));
		_rules.IncreaseCommandPoints(1, _data);
		Assert.True(_rules.IsAddDiceToChestPossible(pool, chest, _data));
		_rules.AddDiceToChest(pool, chest, _data);
		Assert.Equal((0, 4), (mankind.CommandPoints.CurrentCommandPoints, mankind.ChestDicePool.GetDiceAt(0).Value));
		Assert.Null(_data.FreeDicePoolData[0]);
		// The chest is now the only source to assign from, and assigning from it also waits for a
		// point.
		Assert.Equal(new[] { DiceSlotType.ChestPool }, _rules.PossibleDiceSlotTypeSourcesToAssign(KindID.First, _data));
		Assert.False(_rules.IsAssignDiceForPoolPossible(KindID.First, DiceSlotType.ChestPool, _data));
		_rules.IncreaseCommandPoints(1, _data);
		Assert.True(_rules.IsAssignDiceForPoolPossible(KindID.First, DiceSlotType.ChestPool, _data));
	}

	// The kind with the lowest dice sum this round acts first; a kind holds the initiative under half the round's
	// total (rounded up), an exact half on an even total only when it is not at the head of the order.
	[Fact]
	public void Initiative_OrdersKindsByDiceSum_AndTheHalfTotalTieGoesToTheOtherKind()
	{
		Begin("ID_BeforeCampaign1", "ID_MermaidReef");
		Assert.Equal(new[] { KindID.First, KindID.Second, KindID.Third }, _data.KindOrder);
		_data.AssignDiceInCurrentRound(KindID.First, _dice.D6(5));
		_data.AssignDiceInCurrentRound(KindID.Second, _dice.D6(3));
		_data.AssignDiceInCurrentRound(KindID.Third, _dice.D6(1));

		_rules.ApplyNewInitiative(_data);

		// The dice sum is 5 + 3 = 8, leaving out the Third kind's 1. The initiative value is half
		// of 8 = 4, and 9 rounds up to 5.
		Assert.Equal(new[] { KindID.Second, KindID.First, KindID.Third }, _data.KindOrder);
		Assert.Equal((8, 4), (_rules.GetAllDiceInCurrentTurnSum(_data), _rules.GetInitiativeValue(_data)));
		Assert.Equal(5, _rules.GetInitiativeValue(9));
		// At 3, First holds the initiative. At the exact half (4), First holds it but Second, at
		// the head of the order, does not. At 5, no kind holds it.
		Assert.True(_rules.HasInitiative(3, KindID.First, _data));
		Assert.True(_rules.HasInitiative(4, KindID.First, _data));
		Assert.False(_rules.HasInitiative(4, KindID.Second, _data));
		Assert.False(_rules.HasInitiative(5, KindID.First, _data));
		Assert.True(_rules.IsKindLastAtInitiativeLine(KindID.First, _data));
		Assert.Equal(KindID.First, _rules.LastKindIdForCombatKinds(_data));
	}

	#region helpers

	// The game started as the program starts it, the campaign and scenario begun as the game does, then the combat's
	// CombatDataFactory bound as CombatInstaller binds it and the combat set up as InitialSetupCombatState does.
	private void Begin(string campaignId, string scenarioId)
	{
		_game = new GameTestHost();
		_game.Start();
		_container = new DiContainer(_game.Host.Container);
		// CombatDataFactory is bound in the child container with a default CombatConfiguration.
		// Create reads the scenario begun just before, so the campaign and scenario must begin
		// first.
		_container.BindInterfacesAndSelfTo<CombatDataFactory>().AsSingle().WithArguments(new CombatConfiguration());
		CampaignManager campaignManager = Resolve<CampaignManager>();
		campaignManager.CampaignBegin(campaignId);
		campaignManager.ScenarioBegin(scenarioId);
		_data = Resolve<CombatDataFactory>().Create();
		// SetupCombat prepares the freshly built data for the begun campaign before any rule is
		// tested.
		_rules.SetupCombat(campaignManager, _data);
	}

	private T Resolve<T>()
	{
		// Types bound only in the host resolve through the parent container.
		return (T)_container.Resolve(typeof(T));
	}

	private CombatEntityData Entity(KindID kindId, int index)
	{
		// The index is a position in the kind's current entity list, which changes as entities are
		// killed and spawned.
		return _data.KindDataForID(kindId).CombatEntities[index];
	}

	#endregion
}
