// The player of the combat job tests: acts through the combat scene's views as a player would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evsalor.Fsm.Request;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.Tutorial;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Utils;

// The player's gestures in combat, through the views: the hand-over from the board, the plunger, dice dragged onto
// slots, the end of the assignment, targets aimed at and clicked.
internal class CombatPlayer
{
	private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
	private readonly GameTestHost _game;

	public CombatPlayer(GameTestHost game)
	{
		_game = game;
	}

	public CombatFsm Fsm
	{
		get { return _game.Host.Resolve<CombatFsm>(); }
	}

	private const int ReactionFrames = 60;

	// A passive player ends each assignment without a die.
	public bool IsPassive;
	private BaseRequest _pendingRequest;
	private string _lastShown;
	private int _settledFrames;

	// The request the human side waits on (its handlers took it and the game waits), or null.
	public BaseRequest HumanRequest
	{
		get
		{
			bool isWaiting = Field<Evsalor.Fsm.FmsDispatcherMode>(Fsm, "_mode") == Evsalor.Fsm.FmsDispatcherMode.Asynchronous;
			return Fsm.CurrentPlayer is HumanPlayer && Fsm.CurrentRequest == _pendingRequest && isWaiting ? _pendingRequest : null;
		}
	}

	// A new game: the board plays the prolog (the player reads its pages) and hands the first combat over; the
	// loading screen's Play starts it. Another scenario: the game saved there (as the combat's quit saves it) is
	// continued, the board hands it over and Play starts it.
	public void Start(string campaignId, string scenarioId, int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		_game.Start("scn_game");
		HandOver();
		if (scenarioId != "ID_FirstBlood")
		{
			CampaignManager campaigns = _game.Host.Resolve<CampaignManager>();
			campaigns.CampaignBegin(campaignId);
			campaigns.ScenarioBegin(scenarioId);
			_game.Host.Resolve<GameSerializer>().Save(campaigns, Fsm.CombatData);
			SceneManager.LoadScene("scn_game");
			_game.Host.RunFrames(1);
			HandOver();
		}
		Fsm.WillSendRequestEvent += request => _pendingRequest = request;
		Fsm.DidSendResponseEvent += request => _pendingRequest = null;
		// Whatever the game turns to, the player watches it settle before acting.
		Fsm.DidSwitchStateEvent += (previous, next) => _lastShown = null;
	}

	// The program started and the saved game continued from the menu: the board hands its combat scenario over and
	// Play starts it.
	public void Continue()
	{
		_game.Start();
		Assert.True(_game.RunUntilScene("scn_menu"));
		_game.Host.RunFrames(1);
		GameTestHost.Click(_game.Button("_continueButton"));
		HandOver();
		Fsm.WillSendRequestEvent += request => _pendingRequest = request;
		Fsm.DidSendResponseEvent += request => _pendingRequest = null;
		Fsm.DidSwitchStateEvent += (previous, next) => _lastShown = null;
	}

	// The board hands its combat scenario over: the player reads the board's pages, then presses the loading screen's
	// Play once it shows.
	private void HandOver()
	{
		UI_ScenarioLoader loader = _game.Find<UI_ScenarioLoader>();
		Assert.True(_game.Host.RunUntil(() =>
		{
			if (_game.Host.SceneName == "scn_game")
			{
				_game.Host.Resolve<UI_GameplayConversation>().Button.onClick.Invoke();
			}
			return _game.Host.SceneName == "scn_combat" && loader.PlayButton.gameObject.activeSelf;
		}, 6000));
		_game.Host.RunFrames(1);
		GameTestHost.Click(loader.PlayButton);
		_views.Clear();
	}

	private readonly Dictionary<Type, object> _views = new Dictionary<Type, object>();

	// The scene's view of the type (looked up once: the scene's views live as long as the combat).
	public T Find<T>() where T : class
	{
		object view;
		if (!_views.TryGetValue(typeof(T), out view) || view == null || (view is UnityEngine.Object unityObject && unityObject == null))
		{
			_views[typeof(T)] = view = _game.Find<T>();
		}
		return (T)view;
	}

	public List<T> FindAll<T>() where T : class
	{
		return _game.FindAll<T>();
	}

	public bool RunUntil(Func<bool> condition, int maxFrames = 3000)
	{
		return _game.Host.RunUntil(condition, maxFrames);
	}

	// From the hand-over to the first assignment, the dice thrown by hand.
	public bool StartAndRoll(string campaignId, string scenarioId)
	{
		Start(campaignId, scenarioId);
		if (!WaitUntil(() => HumanRequest is RollingDiceRequest))
		{
			return false;
		}
		Roll();
		return WaitUntil(() => HumanRequest is ChooseOperationInAssignDiceRequest);
	}

	// Holds the plunger down once the cherub waits for it, and lets go after the seconds given.
	public void Roll(float holdSeconds = 1f)
	{
		UI_DicePlungerButton button = Find<UI_DicePlunger>().Renderer.Button;
		Assert.True(RunUntil(() => button.OnClickBegin != null));
		button.OnPointerDown(new PointerEventData(EventSystem.current));
		_game.Host.RunFrames((int)(holdSeconds * 60));
		button.OnPointerUp(new PointerEventData(EventSystem.current));
		// The cherub blows at the end of its attack.
		Assert.True(RunUntil(() => button.OnClickBegin == null));
	}

	// The dice of the free pool, in its slots' order.
	public List<UI_DiceController> FreeDice()
	{
		return Find<UI_FreeDicePool>().gameObject.GetComponentsInChildren<UI_DiceController>(false).ToList();
	}

	public void BeginDrag(UI_DiceController die)
	{
		typeof(UI_DiceController).GetMethod("OnMouseDrag", Private).Invoke(die, null);
	}

	// Clicks at the world position (a point on the sea).
	public void ClickOn(Vector3 worldPosition)
	{
		Input.MoveMouse(OnScreen(worldPosition));
		Input.PressMouseButton(0);
		_game.Host.RunFrames(1);
	}

	// Drags the command points ability from the command points view onto the slot and lets it go there.
	public void UseCommandPoints(CommandPointsAbilityType ability, UI_CommandPointsSlot slot)
	{
		DropCommandPoints(DragCommandPoints(ability), slot);
	}

	// Starts dragging the command points ability from the command points view.
	public PointerEventData DragCommandPoints(CommandPointsAbilityType ability)
	{
		int index = ability == CommandPointsAbilityType.Reroll ? 0 : ability == CommandPointsAbilityType.IncreaseDiceValue ? 1
			: ability == CommandPointsAbilityType.DecreaseDiceValue ? 2 : ability == CommandPointsAbilityType.ExecuteAction ? 3 : 4;
		UI_CommandPointsTarget target = Find<UI_CommandPointsView>().UICommandPointsTargets[index];
		var pointer = new PointerEventData(EventSystem.current) { pointerDrag = target.gameObject };
		target.OnBeginDrag(pointer);
		return pointer;
	}

	// Lets the dragged ability go over the slot: the slot takes the drop only where it is shown.
	public void DropCommandPoints(PointerEventData pointer, UI_CommandPointsSlot slot)
	{
		if (slot.Renderer.activeInHierarchy)
		{
			slot.OnDrop(pointer);
		}
		pointer.pointerDrag.GetComponent<UI_CommandPointsTarget>().OnEndDrag(pointer);
		_game.Host.RunFrames(1);
	}

	// Drags the die over the slot and lets it go; the game then takes it (or sends it back).
	public void DragAndDrop(UI_DiceController die, UI_DiceSlot slot)
	{
		Assert.True(WaitUntil(() => HumanRequest is ChooseOperationInAssignDiceRequest));
		BeginDrag(die);
		Drop(die, slot);
		_game.Host.RunFrames(ReactionFrames);
	}

	// The slot of the entity's action's first activity, at the index.
	public UI_DiceSlot ActionSlot(CombatEntityData entity, int actionIndex, int slotIndex)
	{
		var container = (UI_CombatActionContainer)KindManager(entity).GetCombatActionContainerViewByActionIndex(entity.ID, actionIndex);
		return container.UICombatActionView.DiceActivationSlotsManager.SlotAt(slotIndex);
	}

	// The slot of the entity's extended attack at the index.
	public UI_DiceSlot AttackSlot(CombatEntityData entity, int extendedIndex)
	{
		UI_CombatEntityStats stats = KindManager(entity).GetCombatEntityStats(entity.ID);
		return Field<UI_CombatEntityExtendedDiceStats>(stats, "_extendedAttacks").GetDiceSlotManager(extendedIndex).SlotAt(0);
	}

	public UI_KindCombatManager KindManager(CombatEntityData entity)
	{
		return (UI_KindCombatManager)Find<UI_CombatManager>().GetKindCombatManagerForKindId(entity.KindOwner.KindID);
	}

	// Moves the dragged die over the slot and lets it go.
	public void Drop(UI_DiceController die, UI_DiceSlot slot)
	{
		Input.MoveMouse(slot != null ? slot.transform.position : new Vector3(-10000f, -10000f, 0f));
		typeof(UI_DiceController).GetMethod("OnMouseUp", Private).Invoke(die, null);
	}

	// Whether pointing at the slot's centre points at it (and not at another slot drawn over it).
	public bool IsUnderPointer(UI_DiceSlot slot)
	{
		Input.MoveMouse(slot.transform.position);
		return FreeDice()[0].DetectSlot(Find<UI_DiceMovementDetector>().GraphicRaycaster) == slot;
	}

	// The slots that light up as the die's possible places while it is dragged.
	public List<UI_DiceSlot> WelcomeSlots()
	{
		return FindAll<UI_DiceSlot>().Where(slot => slot.IsWelcome && slot.gameObject.activeInHierarchy).ToList();
	}

	public void EndAssign()
	{
		UI_EndAssignButton endAssign = Find<UI_EndAssignButton>();
		GameTestHost.Click(Field<GenericButton>(endAssign, "_endButton"));
		// With dice left to assign the player is asked first.
		Popup warning = Field<Popup>(endAssign, "_warningEndPopup");
		_game.Host.RunFrames(1);
		if (warning.IsOpen)
		{
			GameTestHost.Click(Field<GenericButton>(warning, "_acceptButton"));
		}
	}

	// Moves the mouse onto the entity (its point on the screen), and a frame shows what the game makes of it.
	public void PointAt(string combatEntityId)
	{
		Input.MoveMouse(OnScreen(Find<UI_CombatBoardView>().CombatEntityView(combatEntityId).transform.position));
		_game.Host.RunFrames(1);
	}

	// The world position's point on the screen, where the player's mouse can reach it.
	private static Vector3 OnScreen(Vector3 worldPosition)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(worldPosition);
		Assert.InRange(point.x, 0f, Screen.width);
		Assert.InRange(point.y, 0f, Screen.height);
		return point;
	}

	// Points at the entity and clicks: the detector takes it if it is a target.
	public void ClickTarget(UI_BasicTargetDetector detector, string combatEntityId)
	{
		Assert.True(RunUntil(() => (bool)typeof(UI_BasicTargetDetector).GetField("_isTargetTracking", Private).GetValue(detector)));
		PointAt(combatEntityId);
		Input.PressMouseButton(0);
		_game.Host.RunFrames(1);
	}

	// A field of the view's (of its class or a base class).
	public static T Field<T>(object owner, string name)
	{
		Type type = owner.GetType();
		while (type.GetField(name, Private) == null)
		{
			type = type.BaseType;
		}
		return (T)type.GetField(name, Private).GetValue(owner);
	}

	public static bool IsShown(object owner, string rendererName)
	{
		return Field<GameObject>(owner, rendererName).activeInHierarchy;
	}

	// Picks the booty prize at the index once the booty window shows its options, and accepts it.
	public bool ChooseBooty(int index)
	{
		UI_BootyStatsView booty = Find<UI_BootyStatsView>();
		List<UI_BootyPrizeOption> options = Field<List<UI_BootyPrizeOption>>(booty, "_uiBootyPrizes");
		if (options.Count <= index || !options[index].gameObject.activeInHierarchy || booty.AcceptOperation.gameObject.activeSelf)
		{
			return false;
		}
		_game.Host.RunFrames(1);
		GameTestHost.Click(Field<GenericButton>(options[index], "_button"));
		_game.Host.RunFrames(1);
		GameTestHost.Click(booty.AcceptOperation);
		return true;
	}

	// Reads and closes the story's conversation, tutorial popup, monster guide or new ability popup shown; false if none is.
	public bool ClosePopup()
	{
		UI_GameplayConversation conversation = Find<UI_GameplayConversation>();
		UI_TutorialPopup tutorial = Find<UI_TutorialPopup>();
		UI_GameMonsterGuide guide = Find<UI_GameMonsterGuide>();
		UI_NewCpAbilityPopuop newAbility = Find<UI_NewCpAbilityPopuop>();
		if (conversation.Renderer.Popup.IsShow)
		{
			conversation.Button.onClick.Invoke();
		}
		else if (tutorial.IsOpen && tutorial.CloseButton.gameObject.activeSelf)
		{
			GameTestHost.Click(tutorial.CloseButton);
		}
		else if (guide.IsOpen)
		{
			GameTestHost.Click(Field<GenericButton>(guide, "_acceptButton"));
		}
		else if (newAbility.Renderer.activeSelf)
		{
			GameTestHost.Click(newAbility.CloseButton);
		}
		else
		{
			return false;
		}
		_game.Host.RunFrames(1);
		return true;
	}

	// An action shown in its execute layout waits for a click (once the phase banner is gone).
	public bool IsWaitingForClick
	{
		get
		{
			return Field<bool>(Find<CombatUpdater>(), "_isClickToContinueMode") && _pendingRequest == null
				&& !Find<ZalroTia.HereBeDragons.View.Combat.SectionInfo.UI_PhaseInformer>().IsDuringAnimation;
		}
	}

	public void ClickToContinue()
	{
		Input.PressMouseButton(0);
		_game.Host.RunFrames(1);
	}

	// Plays the human side with the first possible move each time, until the condition holds.
	public bool PlayUntil(Func<bool> condition, int maxFrames = 60 * 60 * 3)
	{
		return Until(condition, maxFrames, true);
	}

	// Reads the story's popups and clicks on the highlighted actions (nothing else) until the condition holds.
	public bool WaitUntil(Func<bool> condition, int maxFrames = GameTestHost.DefaultMaxFrames)
	{
		return Until(condition, maxFrames, false);
	}

	private bool Until(Func<bool> condition, int maxFrames, bool isPlaying)
	{
		for (int frame = 0; frame < maxFrames; frame++)
		{
			if (condition())
			{
				return true;
			}
			// The player takes a moment to see what the game shows before acting.
			string shown = HumanRequest?.GetHashCode() + "/" + IsWaitingForClick;
			_settledFrames = shown == _lastShown ? _settledFrames + 1 : 0;
			_lastShown = shown;
			BaseRequest request = _settledFrames >= ReactionFrames ? HumanRequest : null;
			if (_settledFrames < ReactionFrames)
			{
			}
			else if (ClosePopup())
			{
			}
			else if (IsWaitingForClick)
			{
				ClickToContinue();
			}
			else if (!isPlaying)
			{
			}
			else if (IsShown(Find<UI_EndCombatView>(), "_renderer"))
			{
				GameTestHost.Click(Field<GenericButton>(Find<UI_EndCombatView>(), "_exitViewButton"));
			}
			else if (request is ChooseBootyPrizeRequest && ChooseBooty(0))
			{
			}
			else if (request is RollingDiceRequest && Find<UI_DicePlunger>().Renderer.Button.OnClickBegin != null)
			{
				Roll();
			}
			else if (request is ChooseOperationInAssignDiceRequest && IsPassive)
			{
				EndAssign();
			}
			else if (request is ChooseOperationInAssignDiceRequest)
			{
				AssignOrEnd();
			}
			else if (request is SingleAssignSalvoRequest salvo)
			{
				ClickAnyTarget(Find<UI_AttackTargetDetector>(), salvo.InteractionCoordinate.SourceKindId);
			}
			else if (request is AssignDamageAnyEffectRequest damage)
			{
				ClickAnyTarget(Find<UI_AttackTargetDetector>(), damage.InteractionCoordinate.SourceKindId);
			}
			else if (request is MedicEffectRequest)
			{
				ClickAnyTarget(Find<UI_BasicTargetDetector>(), ZalroTia.HereBeDragons.Data.Kind.KindID.None);
			}
			_game.Host.RunFrames(1);
		}
		return condition();
	}

	private void AssignOrEnd()
	{
		foreach (UI_DiceController die in FreeDice())
		{
			BeginDrag(die);
			UI_DiceSlot slot = WelcomeSlots().FirstOrDefault(IsUnderPointer);
			if (slot != null)
			{
				Drop(die, slot);
				return;
			}
			Drop(die, null);
			RunUntil(() => Find<UI_FreeDicePool>().GetDiceIndexForDiceController(die) != -1, 300);
		}
		if (Find<UI_EndAssignButton>().isActiveAndEnabled)
		{
			EndAssign();
		}
	}

	private void ClickAnyTarget(UI_BasicTargetDetector detector, ZalroTia.HereBeDragons.Data.Kind.KindID sourceKind)
	{
		BaseRequest request = HumanRequest;
		Assert.True(RunUntil(() => (bool)typeof(UI_BasicTargetDetector).GetField("_isTargetTracking", Private).GetValue(detector)));
		foreach (var kind in Fsm.CombatData.KindDatas)
		{
			foreach (var entity in kind.CombatEntities.ToList())
			{
				if (HumanRequest != request || !(bool)typeof(UI_BasicTargetDetector).GetField("_isTargetTracking", Private).GetValue(detector))
				{
					return;
				}
				ClickTarget(detector, entity.ID);
			}
		}
	}
}

