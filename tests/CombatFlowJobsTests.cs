// The combat's scenario flow as a player meets it: the first blood's tutorial, handed over by the board and
// played through the combat's views; its hints come at their turn and phase and hold the player's hand.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.Tutorial;

public class CombatFlowJobsTests : IDisposable
{
	private readonly GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	[Fact]
	public void TheFirstBloodsTutorial_HoldsEachHintTillItsStepIsDone_BlocksTheEndTillADieIsPlaced_SwapsTheAimHandler_AndWaitsBeforeTheNextSalvo()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_FirstBlood");
		CombatData data = player.Fsm.CombatData;
		BasePlayer human = player.Fsm.Players[0];
		UI_TutorialPopup tutorial = player.Find<UI_TutorialPopup>();
		UI_EndAssignButton endAssign = player.Find<UI_EndAssignButton>();

		// The roll's hint, without a close button, stays till the plunger has thrown the dice.
		Assert.True(player.WaitUntil(() => tutorial.IsOpen));
		Assert.Equal((0, CombatPhaseType.RollingDice, "Pull the plunger to roll the dice.", false),
			(data.CurrentTurn, data.CombatPhase, tutorial.Label.text, tutorial.CloseButton.gameObject.activeSelf));
		player.Roll();

		// The assignment's hint: the end is blocked, the caravel's attack pulses and its broadside's tooltip stays open
		// (hovering blocked) till a die is placed.
		Assert.True(player.WaitUntil(() => tutorial.IsOpen && data.CombatPhase == CombatPhaseType.AssignDice));
		_game.Host.RunFrames(2);
		var attack = CombatPlayer.Field<UI_SingleEntityStat>(player.Find<UI_MankindCombatManager>().GetCombatEntityStats(data.KindDatas[0].CombatEntities[0].ID), "_attackStat");
		UI_SkillTooltip tooltip = player.Find<UI_SkillTooltip>();
		Assert.Equal(("Drag a die onto an action that accepts its value.", false, true, true, "Broadside"),
			(tutorial.Label.text, endAssign.gameObject.activeSelf, CombatPlayer.IsShown(attack, "_highlight"), CombatPlayer.IsShown(tooltip, "_renderer"),
			CombatPlayer.Field<TMPro.TextMeshProUGUI>(tooltip, "_actionName").text));
		player.DragAndDrop(player.FreeDice().Single(die => die.DiceValue == 5), player.AttackSlot(data.KindDatas[0].CombatEntities[0], 0));

		// Then the end is unlocked, the pulse and the tooltip gone, and the next hint stays till the player ends.
		Assert.Equal(("With the dice in place, end the assignment.", true, false, false),
			(tutorial.Label.text, endAssign.gameObject.activeSelf, CombatPlayer.IsShown(attack, "_highlight"), CombatPlayer.IsShown(tooltip, "_renderer")));
		player.EndAssign();
		Assert.True(player.WaitUntil(() => !tutorial.IsOpen));

		// The aim's hint swaps the player's salvo handler for the tutorial's; the first hit's story gives the player's
		// own back.
		Assert.True(player.WaitUntil(() => tutorial.IsOpen && player.HumanRequest is SingleAssignSalvoRequest));
		Assert.Equal(("Point at the shark and click to fire a salvo.", true, false), (tutorial.Label.text,
			human.GetComponent<ScenarioFlowHumanMankindSingleAssignSalvoHandler>() != null, human.GetComponent<HumanMankindSingleAssignSalvoHandler>() != null));
		player.ClickTarget(player.Find<UI_AttackTargetDetector>(), data.KindDatas[1].CombatEntities[0].ID);
		Assert.True(player.WaitUntil(() => human.GetComponent<HumanMankindSingleAssignSalvoHandler>() != null));
		Assert.Equal((false, false), (tutorial.IsOpen, human.GetComponent<ScenarioFlowHumanMankindSingleAssignSalvoHandler>() != null));

		// The second turn's salvo holds the game a second (whichever side fires first, then).
		ScenarioFlowData wait = _game.Host.Resolve<CampaignManager>().GetCurrentScenarioData().MainFlow.Single(flow => flow.Id == "ID_Flow_C1_Wait");
		int waitFrame = -1;
		int resumeFrame = -1;
		Assert.True(player.PlayUntil(() =>
		{
			waitFrame = waitFrame < 0 && wait.IsDone() ? Time.frameCount : waitFrame;
			bool isPaused = CombatPlayer.Field<Evsalor.Fsm.FmsDispatcherMode>(player.Fsm, "_mode") == Evsalor.Fsm.FmsDispatcherMode.Asynchronous;
			resumeFrame = waitFrame >= 0 && resumeFrame < 0 && !isPaused ? Time.frameCount : resumeFrame;
			return player.HumanRequest is SingleAssignSalvoRequest && data.CurrentTurn == 1;
		}));
		Assert.InRange(resumeFrame - waitFrame, 60, 70);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
