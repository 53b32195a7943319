// Tests of ImportParser: the design tables' cell grammars, read through the entry points the data factories call,
// and what malformed cells do (an unknown form gives null; a bad enum name or number throws, uncaught).
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Map;

/// <summary>
/// xUnit makes a new instance per test, so no parser state carries between cases.
/// </summary>
public class ImportParserTests
{
	private readonly ImportParser _parser = new ImportParser();

	// ActionRaw.Activator: an optional ActivityType prefix, then requirements joined by ";" (AND) or "/" (OR).
	[Theory]
	[InlineData("", "Base AND")]
	[InlineData("Offering-Value[4+]", "Offering AND Value 4..max")]
	[InlineData("Value[2,5];Any", "Base AND Value 2..5 Any")]
	[InlineData("Value[1]/Value[6]", "Base OR Value 1..1 Value 6..6")]
	[InlineData("Sum[10,MonsterKind,Execute]", "Base AND Sum 10 MonsterKind Execute")]
	[InlineData("Value[3]-Any", "Base AND Value 3..3")]
	[InlineData("Value3", "Base AND null")]
	[InlineData("Odd[1]", "Base AND null")]
	public void DiceActivatorCell_GivesActivityTypeJoinAndRequirements(string cell, string expected)
	{
		// ParseDiceActivator takes the activity type by ref and overwrites it only when the cell
		// has a prefix, so cells without one keep Base.
		ActivityType activityType = ActivityType.Base;
		DiceActivator activator = _parser.ParseDiceActivator(cell, ref activityType);

		// Worked case: "Offering-Value[4+]" sets Offering, keeps the default AND and gives one
		// Value requirement with Min 4 and Max int.MaxValue, printed "max"; "Value[3]-Any" keeps
		// only Value 3..3, and "Value3" or "Odd[1]" give a single null requirement.
		Assert.Equal(expected, activityType + " " + activator.EvaulationType + string.Concat(activator.DiceRequirements.Select(r => " " + Describe(r))));
	}

	// ActionRaw.Setup is matched by substring; a HiveSetup cell also names the entity type and the stunned actions.
	[Theory]
	[InlineData("", ActionSetupType.Normal)]
	[InlineData("HiveSetup,Shark,ID_A", ActionSetupType.HiveSetup)]
	[InlineData("HiveStunned", ActionSetupType.HiveStunned)]
	[InlineData("HiveAction", ActionSetupType.HiveAction)]
	[InlineData("ParticipateByAction", ActionSetupType.ParticipateByAction)]
	[InlineData("LifeLink", ActionSetupType.LifeLink)]
	[InlineData("Swarm", ActionSetupType.Swarm)]
	public void SetupCell_GivesSetupType(string cell, ActionSetupType expected)
	{
		// Matching is by substring, so "HiveSetup,Shark,ID_A" still yields HiveSetup despite the
		// trailing tokens.
		Assert.Equal(expected, _parser.ParseActionSetupType(cell));
	}

	[Fact]
	public void HiveSetupCell_GivesEntityTypeAndActionIds()
	{
		List<string> actionIds = new List<string>();
		// The caller owns the id list; the parser adds the tokens after HiveSetup and the entity
		// type, here ID_A then ID_B.
		_parser.ParseHiveSetupActivator("HiveSetup,Shark,ID_A,ID_B", out CombatEntityType entityType, actionIds);

		Assert.Equal(CombatEntityType.Shark, entityType);
		Assert.Equal(new[] { "ID_A", "ID_B" }, actionIds);
	}

	// ActionRaw.Conditions/Bonuses: "implication->effect;effect".
	[Theory]
	[InlineData("", "None -> null")]
	[InlineData("->Bleeding;StunnedEnd", "None -> Bleeding StunnedEnd")]
	[InlineData("Value[3]->Bleeding", "Value 3..3 -> Bleeding")]
	[InlineData("Value[2,4]->Bleeding", "Value 2..4 -> Bleeding")]
	[InlineData("Value[5+]->Bleeding", "Value 5..max -> Bleeding")]
	[InlineData("Value[Odd]->Bleeding", "Odd -> Bleeding")]
	[InlineData("Value[Even]->Bleeding", "Even -> Bleeding")]
	[InlineData("EveryTurn[2]->Bleeding", "EveryTurn 2 -> Bleeding")]
	[InlineData("OnKill->Bleeding", "OnKill -> Bleeding")]
	[InlineData("OnDeath->Bleeding", "OnDeath -> Bleeding")]
	[InlineData("OnHit->Bleeding", "OnHit -> Bleeding")]
	[InlineData("OnWound->Bleeding", "OnWound -> Bleeding")]
	[InlineData("OnKill[1]->Bleeding", "null")]
	[InlineData("Never->Bleeding", "null")]
	public void ConditionCell_GivesImplicationAndEffects(string cell, string expected)
	{
		// Each of these cells yields exactly one entry; an unknown implication such as Never or a
		// bracketed OnKill gives a null entry rather than an empty list.
		BaseActionCondition condition = _parser.ParseConditionList(new List<string> { cell }).Single();

		// An empty cell gives a None condition whose effect list holds one null effect, printed
		// "None -> null".
		Assert.Equal(expected, condition == null ? "null" : Describe(condition) + " ->" + string.Concat(condition.Effects.Select(e => " " + Name(e))));
	}

	// Effects: "Id,Range[,Scope],values"; the scope token is there only when the range is neither Self nor None.
	[Theory]
	[InlineData("Damage,Self,2,Normal", "Damage Self/None 2 Normal")]
	[InlineData("Damage,All,Enemy,3,Melee", "Damage All/Enemy 3 Melee")]
	[InlineData("DamageByDice,Any,Enemy,Sniper", "DamageByDice Any/Enemy Sniper")]
	[InlineData("Medic,AnyBesidesSelf,Ally,2", "Medic AnyBesidesSelf/Ally 2")]
	[InlineData("MedicByDamage,Self", "MedicByDamage Self/None 0")]
	[InlineData("MedicByDice,All,Mankind", "MedicByDice All/Mankind 0")]
	[InlineData("ChangeDice,None,1", "ChangeDiceValue None/None 1")]
	[InlineData("ExtraSalvo,Random,Ally", "ExtraSalvo Random/Ally")]
	[InlineData("DiceRemove,Defence,Self,None,Value[1],Value[5,6]", "DiceRemove Self/None Defence [Value 1..1, Value 5..6]")]
	[InlineData("Poison,All,Enemy,2,3", "PoisonDamage All/Enemy 2 3")]
	[InlineData("Seduce", "Seduce None/None")]
	[InlineData("SeducePoison,Self,1", "SeducePoisonDamage Self/None 1 2147483647")]
	[InlineData("Summon,6", "Summon None/None 6x1")]
	[InlineData("SummonByDice", "SummonByDice None/None 0x1")]
	[InlineData("Stats,AllBesidesSelf,Ally,1,Defence", "Stats AllBesidesSelf/Ally 1 Defence")]
	[InlineData("DiceSpecial,Damage,Self,2,Normal", "DiceSpecial None/None (Damage Self/None 2 Normal)")]
	[InlineData("PinDown,2", "PinDown None/None 2")]
	[InlineData("SkipSalvo,Any,Enemy", "SkipSalvo Any/Enemy")]
	[InlineData("Spawn,MonsterKind,ID_Eel,ID_Shark", "SpawnCombatEntity None/None MonsterKind:ID_Eel|ID_Shark")]
	[InlineData("RemoveSeduce,All", "RemoveSeduce All/None")]
	[InlineData("TargetForEnemy,0", "TargetForEnemy Self/None False")]
	[InlineData("StunnedEnd", "StunnedEnd None/None")]
	[InlineData("KillAll,Shark,0", "KillAll None/None Shark False")]
	[InlineData("Bleeding", "Bleeding None/None")]
	[InlineData("Burn,2", "null")]
	public void EffectInConditionCell_GivesTheEffect(string effect, string expected)
	{
		// The "->" prefix leaves the implication empty, so only the effect is parsed; Single
		// insists on exactly one effect, and an unknown id like Burn gives a null one.
		BaseActionCondition condition = _parser.ParseConditionList(new List<string> { "->" + effect }).Single();

		// Odd rows traced: Seduce with no range prints None/None; SeducePoison's 1 is the damage
		// and its duration prints raw as int.MaxValue, since this Describe skips Max; Summon,6
		// gives value 6 with dice count 1; the ids Poison, SeducePoison, ChangeDice and Spawn map
		// to differently named effect types.
		Assert.Equal(expected, Describe(condition.Effects.Single()));
	}

	// ScenarioFlowRaw.Condition: ";"-joined Turn[...], Hit[...] and UI[...].
	[Theory]
	[InlineData("Turn[2,Salvo]", "Turn 2 Salvo - -1")]
	[InlineData("Turn[3,AssignDice,BootyPhase,MonsterKind,2]", "Turn 3 AssignDice MonsterKind 2")]
	[InlineData("Hit[ID_Shark];UI[BootyPhaseWindow]", "Hit ID_Shark | UI BootyPhaseWindow")]
	[InlineData("", "null")]
	[InlineData("Turn 2", "null")]
	[InlineData("Kill[ID_Shark]", "null")]
	public void FlowConditionCell_GivesConditions(string cell, string expected)
	{
		// An empty or unknown cell still gives one entry that none of the three cases matches,
		// hence "null" rather than an empty string.
		List<BaseScenarioFlowCondition> conditions = _parser.ParseScenarioFlowConditions(cell);

		// Turn without a kind leaves KindName null (printed "-") and EntityIndex -1; the third
		// Turn token, BootyPhase, is not printed, so it goes unchecked.
		Assert.Equal(expected, string.Join(" | ", conditions.Select(c => c switch
		{
			TurnScenarioFlowCondition t => $"Turn {t.Turn} {t.CombatPhaseType} {t.KindName ?? "-"} {t.EntityIndex}",
			HitScenarioFlowCondition h => "Hit " + h.CombatEntityId,
			UiScenarioFlowCondition u => "UI " + u.UiSubphase,
			_ => "null"
		})));
	}

	// ScenarioFlowRaw.Content: "ContentType,body;Action[params];...", or only actions (GenericAction).
	[Fact]
	public void FlowContentCell_GivesBodyHandlerBlockersAndUiOperations()
	{
		// The segment before the first ";" is the content type and its body; the rest are
		// bracketed actions.
		Content("Popup,Left,Chancellor,Idle,STR_P1,Bob,Attack,STR_P2;AddHandler[AttackTarget,Mankind,MonsterKind,2];"
			+ "BlockInteraction[Drag,EndAssign];UiOperation[SpawnCollectableCp,3,HideCpView]",
			out ScenarioFlowContentType type, out BaseScenarioFlowContentDetails details, out ScenarioFlowHandlerData handler,
			out List<InteractionBlocker> blockers, out List<UiOperationExecute> uiOperations);

		Assert.Equal(ScenarioFlowContentType.Popup, type);
		// Popup trace: Chancellor is a talk head type, so its other id is empty (hence two
		// spaces); Bob is not, so it becomes TalkHeadOtherId with type Other; the second group,
		// with no alignment token, still reports Left.
		Assert.Equal(new[] { "Left Chancellor  Idle STR_P1", "Left Other Bob Attack STR_P2" },
			((GameplayPopupData)details).Content.Select(p => $"{p.PopupAlignType} {p.TalkHeadType} {p.TalkHeadOtherId} {p.AnimationType} {p.Text}"));
		// The kind names in AddHandler map onto the data types MankindData and MonsterKindData,
		// with 2 as the target index.
		ScenarioFlowAttackHandlerData attackHandler = Assert.IsType<ScenarioFlowAttackHandlerData>(handler);
		Assert.True(attackHandler.IsHandlerToAdd);
		Assert.Equal(HandlerType.AttackTarget, attackHandler.HandlerType);
		Assert.Equal(typeof(MankindData), attackHandler.SourceKindType);
		Assert.Equal(typeof(MonsterKindData), attackHandler.TargetKindType);
		Assert.Equal(2, attackHandler.TargetEntityIndex);
		// BlockInteraction gives one blocker per listed interaction, each flagged to block;
		// UnlockInteraction gives the same with the flag false.
		Assert.Equal(new[] { "True Drag", "True EndAssign" }, blockers.Select(b => b.IsInteractionToBlock + " " + b.InteractionType));
		// UiOperation's list is read in order: SpawnCollectableCp takes the 3 after it, and
		// HideCpView becomes the second operation.
		Assert.Equal(3, Assert.IsType<UiOperationSpawnCollectableCp>(uiOperations[0]).CpToSpawnCount);
		Assert.Equal(UiOperationType.HideCpView, uiOperations[1].UiOperationType);

		// The same locals are reused; the helper resets them to None/null first, so nothing from
		// the first cell leaks in.
		Content("RemoveHandler[AttackTarget,Mankind];UnlockInteraction[Drag]", out type, out details, out handler, out blockers, out uiOperations);

		// With no leading content type the cell is a GenericAction with bare base details;
		// RemoveHandler gives a plain handler flagged not to add, and with no UiOperation the list
		// stays null.
		Assert.Equal(ScenarioFlowContentType.GenericAction, type);
		Assert.IsType<BaseScenarioFlowContentDetails>(details);
		Assert.IsType<ScenarioFlowHandlerData>(handler);
		Assert.False(handler.IsHandlerToAdd);
		Assert.Equal("False Drag", blockers.Select(b => b.IsInteractionToBlock + " " + b.InteractionType).Single());
		Assert.Null(uiOperations);
	}

	/// <summary>
	/// Rows of note: the speed takes a fraction (1.5) and Left gives IsRight false; a Pos token
	/// missing its closing bracket leaves the position 0:0; Pointer[None] gives no pointer;
	/// EmbarkShip whose second token is no ship type uses Default and reads every token as an id;
	/// SetupEuropePlace's 1 sets IsShow.
	/// </summary>
	[Theory]
	[InlineData("AddCPAbility,Heal", "CP Heal 0")]
	[InlineData("SetCPAbilityCost,Reroll,3", "CP Reroll 3")]
	[InlineData("CPAbilityOn,1", "CP None 1")]
	[InlineData("AddAllCPAbilities", "CP None 0")]
	[InlineData("Relocate,Tavern", "Relocate Tavern")]
	[InlineData("ActionEffect,Damage,Self,2,Normal", "Damage Self/None 2 Normal")]
	[InlineData("CreateAndMove,Shark,1,2,3,Left", "CreateAndMove Shark 1:2 3 False")]
	[InlineData("CreateAndMove,Shark,1,2,1.5,Left", "CreateAndMove Shark 1:2 1.5 False")]
	[InlineData("TutorialPopup,Pos[10:20],Pointer[1:2|45|2:3],STR_T", "Tutorial STR_T 10:20 1:2 45 2:3")]
	[InlineData("TutorialPopup,STR_T,Pointer[None]", "Tutorial STR_T 0:0 no pointer")]
	[InlineData("TutorialPopup,Pos[10:20,STR_T,Pointer[None]", "Tutorial STR_T 0:0 no pointer")]
	[InlineData("NewCpAbilityPopup,Reroll,New", "NewCp Reroll True")]
	[InlineData("SetupEuropePlace,Tavern,1,ID_A,ID_B", "Place Tavern True ID_A|ID_B")]
	[InlineData("EmbarkShip,Columbus,ID_A", "Embark Columbus ID_A")]
	[InlineData("EmbarkShip,ID_A,ID_B", "Embark Default ID_A|ID_B")]
	[InlineData("Wait,2", "Wait 2")]
	public void FlowContentCell_GivesTheContentTypesBody(string cell, string expected)
	{
		// Only the details are checked here; type, handler, blockers and operations are discarded.
		Content(cell, out _, out BaseScenarioFlowContentDetails details, out _, out _, out _);

		// Each details type prints in its own format; an unlisted type prints "?", which no row
		// expects.
		Assert.Equal(expected, details switch
		{
			CPAbilityScenarioFlowCondition cp => $"CP {cp.CommandPointsAbilityType} {cp.ParameterFirst}",
			RelocateData r => "Relocate " + r.RelocateType,
			ActionEffectScenarioFlowData a => Describe(a.ActionEffect),
			CreateAndMoveScenarioFlowData m => $"CreateAndMove {m.CombatEntityType} {m.ColumnIndex}:{m.RowIndex} {m.Speed} {m.IsRight}",
			TutorialPopupData t => $"Tutorial {t.Text} {t.Position.x}:{t.Position.y} " + (t.PointerData == null ? "no pointer"
				: $"{t.PointerData.Position.x}:{t.PointerData.Position.y} {t.PointerData.Angle} {t.PointerData.Scale.x}:{t.PointerData.Scale.y}"),
			NewCommandPointScenarioFlowContentDetails n => $"NewCp {n.CommandPointsAbilityType} {n.IsAbilityNew}",
			SetupEuropePlaceData p => $"Place {p.BigEuropePlaceType} {p.IsShow} {string.Join("|", p.CharactersIds)}",
			ShipEmbarkData e => $"Embark {e.EmbarkShipType} {string.Join("|", e.CharactersIds)}",
			WaitScenarioFlowData w => "Wait " + w.Time,
			_ => "?"
		});
	}

	// The ScenarioRaw/CampaignRaw cells: board coordinates, board positions, map lands, clouds, dice configs, booty.
	[Fact]
	public void ScenarioCells_GiveTheirData()
	{
		// A coordinate cell gives x then y; an empty one gives -1 for both.
		_parser.ParseCampaignBoardCoordinate("4,7", out int x, out int y);
		Assert.Equal((4, 7), (x, y));
		_parser.ParseCampaignBoardCoordinate("", out x, out y);
		Assert.Equal((-1, -1), (x, y));

		var position = _parser.ParseEntityBoardPosition("ID_Shark,3,5");
		Assert.Equal(("ID_Shark", 3, 5), (position.RawId, position.X, position.Y));

		// A land cell is name, screen corner and setting, in that order.
		var land = _parser.ParseMapLandData("MapIsland1,TopRight,Forest");
		Assert.Equal(("MapIsland1", UIPositionRootType.TopRight, LandSettingType.Forest), (land.LandName, land.LandPosition, land.SettingType));

		CloudsData clouds = _parser.GetCloudsData("1,2,3,4,Rain,Storm");
		Assert.Equal((1, 2, 3, 4), (clouds.GroupsMinCount, clouds.GroupsMaxCount, clouds.ObjectsMinCount, clouds.ObjectsMaxCount));
		// This second result is dropped: the check that follows reads the first object, showing
		// the second parse did not change it.
		_parser.GetCloudsData("1,2,3,4,CloudA");
		Assert.Equal(new[] { CloudType.Rain, CloudType.Storm }, clouds.CloudTypes);
		Assert.Null(_parser.GetCloudsData(""));

		// The turn comes before "-", the dice values after it, split on commas and kept in order.
		var diceConfig = _parser.GetDiceConfig("3-6,1,4");
		Assert.Equal(3, diceConfig.Turn);
		Assert.Equal(new[] { 6, 1, 4 }, diceConfig.DiceValues);
		Assert.Null(_parser.GetDiceConfig(""));

		// Entries split on ";": Attack and Defence give stats prizes with IsAttack true or false,
		// HP its own prize, and Gold an entry the typed cases don't match.
		List<BaseBootyPrize> prizes = _parser.ParseBootyData("UpgradeEntity,Attack,2;UpgradeEntity,Defence,1;UpgradeEntity,HP,3;Gold,5").BaseBootyPrizes;
		Assert.Equal(new[] { "Stats True 2", "Stats False 1", "HP 3", "null" }, prizes.Select(p => p switch
		{
			StatsBootyPrize s => $"Stats {s.IsAttack} {s.PrizeValue}",
			HPBootyPrize h => "HP " + h.PrizeValue,
			_ => "null"
		}));
	}

	// Malformed cells: Enum.Parse throws ArgumentException on an unknown name, int.Parse FormatException on bad digits;
	// the parser catches neither.
	[Theory]
	[InlineData("condition", "->Damage,Nowhere,2,Normal", typeof(ArgumentException))]
	[InlineData("condition", "->Damage,Self,two,Normal", typeof(FormatException))]
	[InlineData("condition", "EveryTurn[x]->Bleeding", typeof(FormatException))]
	[InlineData("activator", "Value[x+]", typeof(FormatException))]
	[InlineData("activator", "Sum[3,MonsterKind,Later]", typeof(ArgumentException))]
	[InlineData("flowCondition", "Turn[1,Dinner]", typeof(ArgumentException))]
	[InlineData("flowContent", "AddCPAbility,Fly", typeof(ArgumentException))]
	[InlineData("flowContent", "Popup,Center,Narrator,Dance,STR_P", typeof(ArgumentException))]
	[InlineData("flowContent", "Wait;BlockInteraction[Sleep]", typeof(ArgumentException))]
	[InlineData("diceConfig", "3-", typeof(FormatException))]
	[InlineData("clouds", "1,2,3,4,Fog", typeof(ArgumentException))]
	[InlineData("coordinate", "4,7,1", typeof(FormatException))]
	public void MalformedCell_Throws(string column, string cell, Type exceptionType)
	{
		// The column picks the entry point; any unlisted name, here coordinate, falls to the board
		// coordinate parser; the activator uses the overload without the ref activity type.
		Action parse = column switch
		{
			"condition" => () => _parser.ParseConditionList(new List<string> { cell }),
			"activator" => () => _parser.ParseDiceActivator(cell),
			"flowCondition" => () => _parser.ParseScenarioFlowConditions(cell),
			"flowContent" => () => Content(cell, out _, out _, out _, out _, out _),
			"diceConfig" => () => _parser.GetDiceConfig(cell),
			"clouds" => () => _parser.GetCloudsData(cell),
			_ => () => _parser.ParseCampaignBoardCoordinate(cell, out _, out _)
		};

		// xUnit's Assert.Throws with a Type requires that exact type, so a subclass of the
		// expected exception would fail the row.
		Assert.Throws(exceptionType, parse);
	}

	// As ScenarioFlowFactory calls it: the outputs start as None/null and the parser fills them.
	private void Content(string cell, out ScenarioFlowContentType type, out BaseScenarioFlowContentDetails details,
		out ScenarioFlowHandlerData handler, out List<InteractionBlocker> blockers, out List<UiOperationExecute> uiOperations)
	{
		// ref arguments must be definitely assigned, so the outputs start as None/null before the
		// call; the details come back as the return value.
		type = ScenarioFlowContentType.None;
		handler = null;
		blockers = null;
		uiOperations = null;
		details = _parser.ParseScenarioFlowContent(cell, ref type, ref handler, ref blockers, ref uiOperations);
	}

	private static string Describe(BaseDiceActivatorRequirement requirement)
	{
		// A null or unknown requirement prints "null", as unparsed segments do.
		return requirement switch
		{
			ValueDiceActivatorRequirement v => $"Value {v.Min}..{Max(v.Max)}",
			SumDiceActivatorRequirement s => $"Sum {s.Value} {s.DiceSourceKindName} {s.DiceSourceTimeType}",
			AnyDiceActivatorRequirement => "Any",
			_ => "null"
		};
	}

	private static string Describe(BaseActionCondition condition)
	{
		// Any other condition prints its type name without the ActionCondition suffix; callers
		// rule out null first, since GetType on null would throw.
		return condition switch
		{
			ValueActionCondition v => $"Value {v.Min}..{Max(v.Max)}",
			OddEvenActionCondition o => o.IsOdd ? "Odd" : "Even",
			EveryTurnActionCondition e => "EveryTurn " + e.TurnToActivateCount,
			_ => condition.GetType().Name.Replace("ActionCondition", "")
		};
	}

	private static string Describe(BaseActionEffect effect)
	{
		if (effect == null)
		{
			return "null";
		}
		// Name, then Range/Scope, then a tail for effect types that carry values; the first
		// matching arm wins and unlisted types add nothing.
		return $"{Name(effect)} {effect.Range}/{effect.Scope}" + effect switch
		{
			PoisonDamageActionEffect p => $" {p.Damages} {p.Duration}",
			DamageByDiceActionEffect d => $" {d.ActionEffectType}",
			DamageActionEffect d => $" {d.Damages} {d.ActionEffectType}",
			MedicActionEffect m => $" {m.HealthIncrease}",
			ChangeDiceValueActionEffect c => $" {c.DiceValueToIncrease}",
			DiceRemoveActionEffect r => $" {string.Join("|", r.DiceRemoveTypes)} [{string.Join(", ", r.Conditions.Select(Describe))}]",
			SummonActionEffect s => $" {s.DiceNewValue}x{s.DiceCount}",
			StatsActionEffect s => $" {s.ChangeStatsValue} {s.StatsActionType}",
			DiceSpecialActionEffect s => $" ({Describe(s.DiceActionEffect)})",
			PinDownActionEffect p => $" {p.Time}",
			SpawnCombatEntityActionEffect s => $" {s.TargetKindName}:{string.Join("|", s.SpawnCombatEntityTypes)}",
			TargetForEnemyActionEffect t => $" {t.IsTarget}",
			KillAllActionEffect k => $" {k.CombatEntityType} {k.IsHealByKill}",
			_ => ""
		};
	}

	private static string Name(BaseActionEffect effect)
	{
		// Type name minus the ActionEffect suffix, e.g. ChangeDiceValue for the ChangeDice id.
		return effect == null ? "null" : effect.GetType().Name.Replace("ActionEffect", "");
	}

	private static string Max(int max)
	{
		// int.MaxValue stands for an open upper bound, as "4+" produces.
		return max == int.MaxValue ? "max" : max.ToString();
	}
}
