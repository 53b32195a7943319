/*
 * Keeps the combat UI in step with a combat state machine. Initialize subscribes to events on the
 * combat and minion FSMs. OnDidSwitchStateEvent either pauses the FSM behind a phase banner and
 * replays the transition once the banner finishes, or passes it straight to SwitchStateCore, which
 * picks handlers from the (previous, next) state pair. Most handlers pause the FSM, start
 * animations and unpause it from completion callbacks, often counting outstanding callbacks in
 * shared fields such as _currentDiceIndex, _salvoCount and _burnsCount. Update resumes the FSM on
 * a click or Space while click-to-continue mode is on, and ChangeCombat saves progress and reloads
 * the game scene.
 */
namespace ZalroTia.HereBeDragons.View.Combat
{
    using global::System.Collections;
    using global::System.Collections.Generic;
    using _Game.Scripts.Logic.Combat.Request;
    using _Game.Scripts.Logic.Combat.State.Phase;
    using _Game.Scripts.Logic.Combat.State.Phase.Action;
    using global::Logic.Combat.State.Phase.Action;
    using global::Logic.Combat.State.Phase.Booty;
    using global::Logic.Game.State.Phase;
    using App;
    using Data.Action;
    using Data.Action.Activity.DiceActivation;
    using Data.Action.ActionEffect;
    using Data.Animation;
    using Data.Combat;
    using Data.CombatEntity;
    using Data.Game.Campaign;
    using Data.Kind;
    using Data.Kind.CP;
    using Data.Player;
    using Evsalor.Fsm.Player;
    using Evsalor.Fsm.Request;
    using Evsalor.Fsm.State;
    using Logic;
    using Logic.Combat;
    using Logic.Combat.Phase;
    using Logic.Combat.Phase.Action;
    using Logic.Combat.Phase.Booty;
    using Logic.Combat.Phase.CommandPoints;
    using Logic.Combat.Phase.Environment;
    using Logic.Combat.Phase.Salvo;
    using Logic.Combat.Phase.SkillEffects;
    using Logic.Combat.Player;
    using Logic.Combat.Request;
    using Logic.Combat.State;
    using Logic.Combat.State.Phase.Action;
    using Logic.Player.AI;
    using Logic.Player.Human;
    using Locale;
    using Main.Combat;
    using Map;
    using System.Audio;
    using CharacterPanel;
    using Board;
    using DiceSystem;
    using DiceSystem.DicePlunger;
    using Animation;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using World;
    using View.Salvo;
    using Zenject;
    using SectionInfo;
    using Initiative;
    using ZalroTia.HereBeDragons.View.Combat.UI;

    public class CombatUpdater : MonoBehaviour
    {
        /// <summary>
        /// Zenject injects all dependencies into these fields, so they are in place before Unity
        /// calls Start and Initialize uses them.
        /// </summary>
        [Inject]
        private CommandPointsSpawnManager _commandPointSpawner;

        [Inject]
        private UI_EndCombatView _uiEndCombatView;

        [Inject]
        private UI_AttackTargetDetector _uiAttackTargetDetector;

        /// <summary>
        /// The main combat state machine. Its Pause and Unpause calls gate progression between
        /// states, and the handlers below pair each Pause with an Unpause in some completion
        /// callback.
        /// </summary>
        [Inject]
        private CombatFsm _combatFsm;

        [Inject]
        private CombatMinionFsm _combatMinionFsm;

        [Inject]
        private CombatIntroScreen _combatIntroScreen;

        [Inject]
        private UI_CombatBoardView _uiCombatBoardView;

        [Inject]
        private UI_FreeDicePool _uiFreeDicePool;

        [Inject]
        private UI_DiceManagersView _uiDiceManagersView;

        [Inject]
        private UI_CommandPointsView _uiCommandPointsView;

        [Inject]
        private UI_CombatMessage _uiCombatMessage;

        [Inject]
        private DiceRollingManager _diceRollingManager;

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        [Inject]
        private Com.LuisPedroFonseca.ProCamera2D.ProCamera2D _mainCamera;

        [Inject]
        private UI_CombatManager _uiCombatManager;

        [Inject]
        private ScenarioFlowHandler _scenarioFlowHandler;
        
        [Inject]
        private CampaignManager _campaignManager;

        [Inject]
        private UI_CombatLog _uiCombatLog;

        [Inject]
        private UI_InitiativeView _uiCombatInitiative;

        [Inject]
        private ApplicationParamsData _applicationParamsData;

        [Inject]
        private GameSerializer _gameSerializer;

        [Inject]
        private UI_EnvironmentKindCombatManager _uiEnvironmentKindCombatManager;

        [Inject]
        private WaveMaker _waveMaker;

        [Inject]
        private UI_ChestDicePool _uiChestDicePool;

        [Inject]
        private UI_PendingDicePool _uiPendingDicePool;

        [Inject]
        private UI_DiceModificators _uiDiceModificators;

        [Inject]
        private DiceHelper _diceHelper;

        [Inject]
        private UI_CharacterPanel _uiCharacterPanel;
        
        [Inject]
        private UI_DicePlunger _uiDicePlunger;

        [Inject]
        private UI_PhaseInformer _uiPhaseInformer;

        [Inject]
        private CombatAppearanceManager _combatAppearanceManager;
        
        [Inject]
        private HBDAudioManager _hbdAudioManager;

        [Inject]
        private CombatController _combatController;

        [Inject]
        private TweenAnimationsUtils _tweenAnimationsUtils;
        
        /// <summary>
        /// Position in _statsChangedParam while stat-change animations play one after another. It
        /// stays -1 until ResolveStatsModifiersChanged resets it to 0.
        /// </summary>
        private int _currentAnimatedEntityIndex = -1;
        /// <summary>
        /// Number of salvo attack or aim-cleanup callbacks still outstanding. When it reaches zero,
        /// the matching completion handler unpauses the FSM.
        /// </summary>
        private int _salvoCount;
        /// <summary>
        /// Index of the hit in _hitListToProcess whose sequence is playing.
        /// </summary>
        private int _currentHitIndex;
        /// <summary>
        /// Index into CombatData.Heals of the heal sequence that is playing.
        /// </summary>
        private int _currentHealIndex;
        /// <summary>
        /// Countdown of pending dice animation callbacks. The clear-activity, summon, spawn and
        /// dice-value-change sequences all reuse it, and each sets or resets it before starting, so
        /// they rely on not running at the same time.
        /// </summary>
        private int _currentDiceIndex;
        /// <summary>
        /// Index into _diceToRemoveCoordinates of the die whose removal is being animated.
        /// </summary>
        private int _currentDiceRemoveIndex;
        /// <summary>
        /// The last transition is kept so that OnHideSectionInfoCompletedInEndTurn can run
        /// SwitchStateCore for it after the phase banner has finished.
        /// </summary>
        private BaseState _previousState;
        private BaseState _nextState;
        /// <summary>
        /// Camera transition component looked up once in Initialize. PlayCombatAppearance uses it
        /// to enter, and PlayCombatDisappearance uses it to exit.
        /// </summary>
        private Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTransitionsFX _proCamera2DTransitionsFx;
        /// <summary>
        /// Hits that the hit chain walks through: CombatData.Hits in PrepareResolveHits, or the
        /// bleeding list in PrepareBleedingResolver.
        /// </summary>
        private List<Hit> _hitListToProcess;
        /// <summary>
        /// Number of dice still to animate in a burn or superburn. Each completion decrements it,
        /// and the next die starts until it reaches zero.
        /// </summary>
        private int _burnsCount;
        /// <summary>
        /// Index from which BurnSingleDice or SuperburnSingleDice scans for the next non-null die.
        /// Each found die moves it one past that die.
        /// </summary>
        private int _diceToBurnBeginIndex;
        private DiceActivator _diceActivatorToBurn;
        /// <summary>
        /// Action coordinate shared between the start of a sequence and its completion callbacks,
        /// set by clear-activity, burn and dice-value-change handling.
        /// </summary>
        private ActionCoordinate _sActionCoordinate;
        /// <summary>
        /// Dice that the dice-remove effects animate one at a time, in list order.
        /// </summary>
        private List<DiceCoordinate> _diceToRemoveCoordinates;
        private static List<KindID> _targetKindIds;
        /// <summary>
        /// Set by SetKindUiVisibilityAllowance. When a phase banner finishes, the kind combat
        /// manager is shown only if this is true.
        /// </summary>
        private bool _isDisplayKindUiAllowed;
        /// <summary>
        /// Turned on by SetActionToExecuteLayout when actions do not auto-activate. While it is
        /// true, Update waits for a click or Space to unpause the FSM.
        /// </summary>
        private bool _isClickToContinueMode;
        /// <summary>
        /// Scratch list of dice controllers, cleared and refilled by several sequences. It is
        /// static, so every instance of this component shares it.
        /// </summary>
        private static List<UI_DiceController> _sDiceHelperList = new List<UI_DiceController>();
        /// <summary>
        /// Maps dice coordinates to their new values for a dice-value-change effect. The same keys
        /// are the dice later shown being removed as invalid.
        /// </summary>
        private Dictionary<DiceCoordinate, int> _sDiceCoordinateDiceValue;
        /// <summary>
        /// The action currently shown in the execute layout. It is changed in place, and the pair
        /// KindID.None with ActionIndex -1 marks that no action is set.
        /// </summary>
        private ActionCoordinate _currentExecutedAction = new ActionCoordinate();
        /// <summary>
        /// Reused list of pending stat-change animations, cleared at the start of every
        /// ResolveStatsModifiersChanged.
        /// </summary>
        private List<StatsChangedParam> _statsChangedParam = new List<StatsChangedParam>();

        /// <summary>
        /// Unity calls Start once, so the FSM subscriptions are made when the component first
        /// activates.
        /// </summary>
        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// C# events keep duplicate handlers, so each extra call to this public method would
        /// subscribe every handler again and make them run more than once per event.
        /// </summary>
        public void Initialize()
        {
            // Each FSM is subscribed only if it was injected. The camera lookup below still runs
            // and needs _mainCamera to be present.
            if (_combatFsm != null)
            {
                _combatFsm.WillSwitchStateEvent += OnWillSwitchStateEvent;
                _combatFsm.DidSwitchStateEvent += OnDidSwitchStateEvent;
                
                _combatFsm.WillSendRequestEvent += WillSendRequestEvent;
                _combatFsm.DidSendRequestEvent += DidSendRequestEvent;
                _combatFsm.DidSendResponseEvent += DidSendResponseEvent;
            }

            if (_combatMinionFsm != null)
            {
                // Only the minion FSM's request event is observed, and only collect-command-points
                // requests react to it.
                _combatMinionFsm.DidSendRequestEvent += OnCombatMinionDidSendRequestEvent;
            }

            _proCamera2DTransitionsFx = _mainCamera.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTransitionsFX>();
        }

        /// <summary>
        /// Any other request type from the minion FSM is ignored here.
        /// </summary>
        protected void OnCombatMinionDidSendRequestEvent(BaseRequest baseRequest)
        {
            if (baseRequest is CollectCommandPointsRequest)
            {
                ProcessCollectCommandPointsRequests(baseRequest as CollectCommandPointsRequest);
            }
        }

        /// <summary>
        /// Runs on the FSM's will-send event. A single salvo assignment starts its aim animation
        /// from here and may pause the FSM until that animation ends.
        /// </summary>
        protected void WillSendRequestEvent(BaseRequest baseRequest)
        {
            if (baseRequest is SingleAssignSalvoRequest)
            {
                ResolveSingleAssignSalvo(baseRequest as SingleAssignSalvoRequest);
            }
        }

        /// <summary>
        /// Once a choose-operation request goes out, the undo button is disabled.
        /// PrepareRerollDiceByCommandPoints re-enables it.
        /// </summary>
        protected void DidSendRequestEvent(BaseRequest baseRequest)
        {
            if (baseRequest is ChooseOperationInAssignDiceRequest)
            {
                _uiCombatManager.RefreshUndoButton(false);
            }
        }

        /// <summary>
        /// The player is looked up from the current kind ID, not from the request. Whenever that
        /// kind is AI-controlled, the sound, drag lock and command point animation are all skipped.
        /// </summary>
        protected void DidSendResponseEvent(BaseRequest baseRequest)
        {
            BasePlayer player = PlayerHelper.PlayerForKindID(_combatFsm.CombatData.CurrentKindID, _combatFsm.Players);
            if (player is AIPlayer)
            {
                return;
            }

            if (baseRequest is SingleAssignDiceRequest)
            {
                _hbdAudioManager.PlaySound(SoundAssetID.AssignDice);

                SingleAssignDiceRequest singleAssignDiceRequest = baseRequest as SingleAssignDiceRequest;
                // Dice placed on an action or stats slot can no longer be dragged. Dice moved to
                // any other slot type stay draggable.
                if (singleAssignDiceRequest.Destination.SlotType == DiceSlotType.Action ||
                    singleAssignDiceRequest.Destination.SlotType == DiceSlotType.Stats)
                {
                    UI_DiceController uiDiceController = _diceHelper.GetDiceControllerForDiceCoordinate(singleAssignDiceRequest.Destination);
                    uiDiceController.EnableDragging(false);
                }

                // Starts the command point cost animation, and a pause, only when the die came
                // from the chest pool. See the request overload of
                // ResolveCommandPointsCountModified.
                ResolveCommandPointsCountModified(baseRequest);
            }
        }
        
        protected void OnWillSwitchStateEvent(BaseState previousState, BaseState nextState)
        {
            if (previousState is MainCombatState && nextState is InitialSetupCombatState)
            {
            }
        }

        /// <summary>
        /// The transition is stored first, because the banner path resumes it later through
        /// OnHideSectionInfoCompletedInEndTurn. Once KindIdWinner reports a winner, no banner is
        /// shown and every transition goes straight to SwitchStateCore.
        /// </summary>
        protected void OnDidSwitchStateEvent(BaseState previousState, BaseState nextState)
        {
            _previousState = previousState;
            _nextState = nextState;
            if (_combatFsm.CombatRules.KindIdWinner(_combatFsm.CombatData) == KindID.None)
            {
                // The last clause matches any transition out of AssignDiceCombatState. For
                // example, AssignDice to ChooseOperationInAssignDice shows a banner first, and
                // PrepareChooseOperationInAssignDice runs only after the banner completes.
                if (((previousState is MainCombatState) && (_combatFsm.CombatData.CombatPhase == CombatPhaseType.RollingDice)) ||
                     ((previousState is MainSalvoCombatState) && (nextState is KindSalvoCombatState))
                     || ((previousState is MainExecuteActionCombatState) && (nextState is KindExecuteActionCombatState))
                     || ((previousState is MainCombatState && nextState is AssignDiceCombatState) || previousState is AssignDiceCombatState))
                {
                    ShowPhaseInformer(_combatFsm.CombatData.CurrentKindID);
                }
                else if (previousState is KindEnvironmentCombatState && nextState is OfferingEnvironmentEffectCombatState)
                {
                    OfferingEnvironmentEffectCombatState offeringEnvironmentEffect = nextState as OfferingEnvironmentEffectCombatState;
                    if (!_combatFsm.CombatRules.IsOfferingFulfil(offeringEnvironmentEffect.KindId, _combatFsm.CombatData))
                    {
                        ShowPhaseInformer(offeringEnvironmentEffect.KindId);
                    }
                    else
                    {
                        SwitchStateCore(previousState, nextState);
                    }
                }
                else if (previousState is KindEnvironmentCombatState && nextState is HealthImpactEnvironmentEffectCombatState)
                {
                    HealthImpactEnvironmentEffectCombatState healthImpactEnvironment = nextState as HealthImpactEnvironmentEffectCombatState;
                    ShowPhaseInformer(healthImpactEnvironment.KindId);
                }
                else if (previousState is KindEnvironmentCombatState && nextState is EveryTurnImpactEnvironmentEffectState)
                {
                    EveryTurnImpactEnvironmentEffectState everyTurnImpactEnvironment = nextState as EveryTurnImpactEnvironmentEffectState;
                    if (_combatFsm.CombatRules.IsEveryTurnImpactEnvironmentActionToExecuteExists(everyTurnImpactEnvironment.KindId, _combatFsm.CombatData))
                    {
                        ShowPhaseInformer(everyTurnImpactEnvironment.KindId);
                    }
                    else
                    {
                        SwitchStateCore(previousState, nextState);
                    }
                }
                else if (previousState is MainApplySkillEffectsState && nextState is KindApplySkillEffectsState)
                { 
                    if (_combatFsm.CombatRules.InAnySkillEffectToApply(_combatFsm.CombatData.CurrentKindID, _combatFsm.CombatData))
                    {
                        ShowPhaseInformer(_combatFsm.CombatData.CurrentKindID);
                    }
                    else
                    {
                        SwitchStateCore(previousState, nextState);
                    }
                }
                else
                {
                    SwitchStateCore(previousState, nextState);
                }
            }
            else
            {
                SwitchStateCore(previousState, nextState);
            }
        }

        /// <summary>
        /// Pauses the FSM and starts the banner. The resume path is the OnPhaseAnimationCompleted
        /// subscription made in InitializeUI, so a banner shown before InitializeUI would leave the
        /// FSM paused.
        /// </summary>
        private void ShowPhaseInformer(KindID kindId)
        {
            _combatFsm.Pause();
            _uiPhaseInformer.TriggerCombatSectionInfo(kindId, _combatFsm.CombatData.CombatPhase);
        }

        /// <summary>
        /// Unpause runs before SwitchStateCore, so handlers that pause again inside SwitchStateCore
        /// keep their pause. Reversing the two would cancel it.
        /// </summary>
        private void OnHideSectionInfoCompletedInEndTurn()
        {
            if (_isDisplayKindUiAllowed)
            {
                _uiCombatManager.ShowKindCombatManager();
            }

            _combatFsm.Unpause();
            SwitchStateCore(_previousState, _nextState);
        }

        private void PrepareKindEnvironmentBeginTurnCombatState()
        {
            _uiCombatManager.RefreshEnvironmentKindCombatManagers();
        }

        /// <summary>
        /// Runs in three stages. First, effect preparing and finishing and kind-execute finishing
        /// each run independently. Then exactly one branch of the long else-if chain runs, chosen
        /// by the first (previous, next) match, so moving branches changes behaviour. Last come the
        /// hit, death, stunned and heal checks, which branches that return early skip.
        /// </summary>
        private void SwitchStateCore(BaseState previousState, BaseState nextState)
        {
            // When one effect state follows another, the next effect is prepared before the
            // previous one is finished.
            if (nextState is EffectCombatState)
            {
                PrepareEffect(nextState as EffectCombatState);
            }

            if (previousState is EffectCombatState)
            {
                FinishEffect(previousState as EffectCombatState, nextState);
            }

            if (nextState is MainExecuteActionCombatState && previousState is KindExecuteActionCombatState)
            {
                FinishKindExecuteAction();
            }
            
            // The combat board is built when the FSM leaves initial setup for the main state.
            if (previousState is InitialSetupCombatState && nextState is MainCombatState)
            {
                InitializeCombat();
            }
            
            else if (previousState is KindEnvironmentCombatState && nextState is RandomImpactEnvironmentEffectCombatState)
            {
                RandomImpactEnvironmentEffectCombatState randomImpactEnvironmentCombatState = nextState as RandomImpactEnvironmentEffectCombatState;
                // Offering states get the offering prompt text. Other random-impact states get
                // per-entity text from PrepareRandomImpact.
                if (nextState is OfferingEnvironmentEffectCombatState)
                {
                    PrepareOffering(randomImpactEnvironmentCombatState.KindId);
                }
                else
                {
                    PrepareRandomImpact(randomImpactEnvironmentCombatState.KindId);
                }
            }
            
            else if (previousState is EveryTurnImpactEnvironmentEffectState && nextState is KindEnvironmentCombatState)
            {
                EveryTurnImpactEnvironmentEffectState everyTurnImpactEnvironmentEffectState = previousState as EveryTurnImpactEnvironmentEffectState;

                // A non-negative ActionIndex means the every-turn effect executed an action. Its
                // temporary text is cleared and the action leaves the execute layout.
                if (everyTurnImpactEnvironmentEffectState.ActionCoordinate.ActionIndex >= 0)
                {
                    _uiCombatManager.SetActionTemporarySpecialDescription(everyTurnImpactEnvironmentEffectState.ActionCoordinate, string.Empty);
                    FinishExecuteActivity();
                }
            }
            
            else if (previousState is KindEnvironmentBeginTurnCombatState && nextState is RandomImpactEnvironmentEffectCombatState)
            {
                PrepareKindEnvironmentBeginTurnCombatState();
            }
            else if (previousState is RandomImpactEnvironmentEffectCombatState && nextState is KindEnvironmentCombatState || 
                     previousState is RandomImpactEnvironmentEffectCombatState && nextState is KindEnvironmentBeginTurnCombatState)
            {
                // The static ActionCoordinate on RandomImpactEnvironmentEffectCombatState holds
                // the last random-impact action. The attack animation stopped belongs to the
                // entity that PrevCombatEntityId returns for it, and then the execute layout is
                // cleared.
                if (RandomImpactEnvironmentEffectCombatState.ActionCoordinate.KindId != KindID.None)
                {
                    PrepareStopAttackAnimation(RandomImpactEnvironmentEffectCombatState.ActionCoordinate.KindId, _combatFsm.CombatData.PrevCombatEntityId(RandomImpactEnvironmentEffectCombatState.ActionCoordinate.KindId, RandomImpactEnvironmentEffectCombatState.ActionCoordinate.CombatEntityId));
                    UnsetActionFromExecuteLayout();
                }

                RandomImpactEnvironmentEffectCombatState randomImpactEnvironmentCombatState = previousState as RandomImpactEnvironmentEffectCombatState;
                // Offerings clear their text through FinishOffering. Phase random impacts clear
                // nothing here. Other random impacts clear all per-entity texts.
                if (previousState is OfferingEnvironmentEffectCombatState)
                {
                    FinishOffering(randomImpactEnvironmentCombatState.KindId);
                }
                else if (!(previousState is PhaseRandomImpactEnvironmentEffectState))
                {
                    FinishRandomImpact(randomImpactEnvironmentCombatState.KindId);
                }
                
                FinishRandomImpactEnvironmentState();
            }
            else if (previousState is RandomImpactEnvironmentEffectCombatState && previousState is EffectCombatState)
            {
                PrepareRandomImpactEnvironmentAttackAnimation(RandomImpactEnvironmentEffectCombatState.ActionCoordinate.KindId, RandomImpactEnvironmentEffectCombatState.ActionCoordinate.CombatEntityId);
            }
            else if (previousState is RandomImpactEnvironmentEffectCombatState && !(previousState is OfferingEnvironmentEffectCombatState))
            {
                PrepareRandomImpactEnvironmentAttackAnimation(RandomImpactEnvironmentEffectCombatState.ActionCoordinate.KindId, RandomImpactEnvironmentEffectCombatState.ActionCoordinate.CombatEntityId);
            }
            else if (previousState is EveryTurnImpactEnvironmentEffectState && nextState is EffectCombatState)
            {
            }
            else if (previousState is EffectCombatState && nextState is EveryTurnImpactEnvironmentEffectState)
            {
                // Fog at sea is turned on if any entity of the kind has the FogAtSea type and at
                // least one action. The check sits inside the action loop, so an entity with no
                // actions never triggers it.
                EveryTurnImpactEnvironmentEffectState everyTurnImpactEnvironmentEffectState = nextState as EveryTurnImpactEnvironmentEffectState;
                KindData kindData = _combatFsm.CombatData.KindDataForID(everyTurnImpactEnvironmentEffectState.KindId);
                ActionCoordinate actionCoordinate = new ActionCoordinate();
                actionCoordinate.KindId = everyTurnImpactEnvironmentEffectState.KindId;

                for (int kindDataIndex = 0; kindDataIndex < kindData.CombatEntities.Count; kindDataIndex++)
                {
                    actionCoordinate.CombatEntityId = kindData.CombatEntities[kindDataIndex].ID;
                    for (int actionIndex = 0; actionIndex < kindData.CombatEntities[kindDataIndex].Actions.Count; actionIndex++)
                    {
                        actionCoordinate.ActionIndex = actionIndex;

                        if (kindData.CombatEntities[kindDataIndex].Type == CombatEntityType.FogAtSea)
                        {
                            _uiCombatManager.TurnOnFogAtSea(true);
                        }
                    }
                }
            }
            else if (previousState is SummonActionCombatState)
            {
                    StartCoroutine(FinishSummonState(previousState as SummonActionCombatState));
            }
            else if (previousState is ClearActivityCombatState)
            {
                    StartCoroutine(FinishClearActivityCombatState(previousState as ClearActivityCombatState));
            }
            else if (previousState is StatsEffectCombatState)
            {
                // Runs for a stats effect state whatever the next state is, animating each changed
                // stat.
                ResolveStatsModifiersChanged(previousState);
            }
            else if (previousState is MainCombatState && nextState is BeginTurnCombatState)
            {
                PrepareBeginTurn();
            }
            else if (previousState is BeginTurnCombatState && nextState is MainCombatState)
            {
                FinishBeginTurn();
            }
            else if (previousState is ApplyPoisonSkillEffectState && nextState is HitResolverCombatState)
            {
                // Returns so the HitResolver block at the end is skipped.
                // PrepareApplyPoisonSkillEffect starts the hit sequence itself, either after its
                // announcement or at once when there are no hits.
                PrepareApplyPoisonSkillEffect();
                return;
            }
            else if (previousState is PoisonExpiredCombatState && 
                    (nextState is ApplyPoisonSkillEffectState || nextState is HealResolverCombatState))
            {
                // Returns early, so the heal and hit checks at the end do not run for this
                // transition, even when the next state is HealResolverCombatState.
                FinishPoisonExpired(previousState as PoisonExpiredCombatState);
                return;
            }
            else if (previousState is BleedingExpiredCombatState && nextState is HealResolverCombatState)
            {
                // As with poison expiry, this return skips ResolveHeals even though the next state
                // is HealResolverCombatState.
                FinishBleedingExpired(previousState as BleedingExpiredCombatState);
                return;
            } 
            else if (previousState is RemovePinnedDownSkillEffectState && nextState is KindApplySkillEffectsState)
            {
                PrepareApplyPinnedDownSkillEffect(previousState as RemovePinnedDownSkillEffectState);
            }
            else if (previousState is MainCombatState && nextState is RollingDiceCombatState)
            {
                PrepareRollingDice();
            }
            else if (previousState is KindEnvironmentCombatState && nextState is HealthImpactEnvironmentEffectCombatState)
            {
                // Environment health damage plays its wave animation in a coroutine. The hits it
                // causes are animated by the tail block once HitResolverCombatState follows.
                StartCoroutine(PrepareHealthImpactEnvironmentEffect());
            }
            else if (previousState is RollingDiceCombatState && nextState is MainCombatState)
            {
                FinishRollingDice();
            }
            else if (previousState is MainCombatState && nextState is AssignDiceCombatState)
            {
                PrepareAssignDice();
            }

            else if (previousState is ChooseDiceToRerollByCommandPointsCombatState && nextState is RerollDiceByCommandPointsCombatState)
            {
                PrepareRerollDiceByCommandPoints();
            }
            else if (previousState is RevalueDiceByCommandPointsCombatState && nextState is ChooseOperationInAssignDiceCombatState)
            {
                FinishRevalueDiceByCommandPoints();
                ResolveCommandPointsCountModified(previousState);
            }
            else if (previousState is RerollDiceByCommandPointsCombatState && nextState is ChooseDiceToRerollByCommandPointsCombatState)
            {
                FinishRerollDiceByCommandPoints();
                ResolveCommandPointsCountModified(previousState);
            }
            else if (previousState is ExecuteActionByCommandPointsCombatState && nextState is ChooseOperationInAssignDiceCombatState)
            {
                FinishExecuteActionByCommandPoints();
                ResolveCommandPointsCountModified(previousState);
            }
            else if (previousState is HealByCommandPointsCombatState && nextState is ChooseOperationInAssignDiceCombatState)
            {
                FinishHealByCommandPoints();
                ResolveCommandPointsCountModified(previousState);
            }
            else if (previousState is AssignDiceCombatState && nextState is ChooseOperationInAssignDiceCombatState)
            {
                PrepareChooseOperationInAssignDice();
            }
            else if (previousState is SingleAssignDiceCombatState && nextState is ChooseOperationInAssignDiceCombatState)
            {
                FinishAssignSingleDice();
            }
            else if (previousState is ChooseOperationInAssignDiceCombatState && nextState is AssignDiceCombatState)
            {
                FinishChooseOperationInAssignDice();
            }
            else if (previousState is AssignDiceCombatState && nextState is SuperBurnCombatState)
            {
                PrepareSuperburn(nextState as SuperBurnCombatState);
            }
            else if (previousState is AssignDiceCombatState && nextState is MainCombatState)
            {
                FinishAssignDiceState();
            }
            else if (previousState is UpkeepCombatState && nextState is MainCombatState)
            {
                FinishUpkeep();
            }
            else if (previousState is MainCombatState && nextState is MainSalvoCombatState ||
                     previousState is ExecuteActivityCombatState && nextState is ExtraSalvoEffectCombatState)
            {
                PrepareSalvo();
            }
            else if (previousState is KindSalvoCombatState && (nextState is ExtraSalvoEffectCombatState || nextState is MainSalvoCombatState))
            {
                FinishKindSalvo();
            }
            else if (previousState is KindSalvoCombatState && nextState is SingleAssignSalvoCombatState)
            {
                PrepareKindSalvo();
            }
            else if (previousState is FireAllSalvosCombatState && nextState is FireSingleSalvoCombatState)
            {
                PrepareFireSingleSalvo(nextState as FireSingleSalvoCombatState);
            }
            else if (previousState is FireSingleSalvoCombatState && nextState is FireAllSalvosCombatState)
            {
                FinishFireSingleSalvo(previousState as FireSingleSalvoCombatState);
            }
            else if (previousState is MainSalvoCombatState && nextState is MainCombatState ||
                      previousState is ExtraSalvoEffectCombatState && nextState is ExecuteActivityCombatState)
            {
                FinishSalvo();
            }
            else if (previousState is AssignDamageEffectCombatState && nextState is TakeDamageEffectCombatState)
            {
                PrepareDamageEffect(previousState as DamageEffectCombatState);
            }
            else if (previousState is KindExecuteActionCombatState && nextState is BurnCombatState)
            {
                PrepareBurn(nextState as BurnCombatState);
            }
            else if (previousState is MainCombatState && nextState is MainExecuteActionCombatState)
            {
                PrepareExecuteAction();
            }
            else if (previousState is MainExecuteActionCombatState && nextState is KindExecuteActionCombatState)
            {
                // The scenario flow ends with ProcessScenarioFlowDefaultFinal, which unpauses the
                // FSM.
                _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
            }
            else if (previousState is KindExecuteActionCombatState && nextState is ExecutePinDownCombatState)
            {
                PrepareExecutePinDown(nextState as ExecutePinDownCombatState);
            }
            else if (previousState is BleedingResolverCombatState && nextState is HitResolverCombatState)
            {
                PrepareBleedingResolver(previousState as BleedingResolverCombatState);
                // Returns like the poison and bleeding branches, because PrepareBleedingResolver
                // drives the hit sequence itself.
                return;
            }
            else if (previousState is PinDownActionEffectCombatState)
            {
                FinishAddPinDownActionEffect(previousState as PinDownActionEffectCombatState);
            }
            else if (previousState is ExecuteActivityCombatState && nextState is KindExecuteActionCombatState)
            {
                FinishExecuteActivity();
            }
            else if (previousState is GeneratePotentialCommandPointsState)
            {
                FinishGeneratePotentialCommandPoints(previousState as GeneratePotentialCommandPointsState);
            }
            else if (nextState is EndTurnCombatState)
            {
                // ResolveEndTurn has no body, so entering the end-turn state changes no UI here.
                ResolveEndTurn();
            }
            else if (previousState is EndCombatState && nextState is BootyCombatState)
            {
                PrepareBootyPhase();
            }
            else if (previousState is HealResolverCombatState && nextState is BootyCombatState)
            {
                PrepareBootyResurrection();
            }
            else if (previousState is BootyResurrectionCombatState)
            {
                FinishBootyResurrection();
            }
            else if (previousState is PreparingAssignBootyState && nextState is BootyCombatState)
            {
                FinishPreparingAssignBooty();
            }
            else if (previousState is BootyCombatState && nextState is ChooseOperationInAssignDiceBootyState)
            {
                PrepareChooseOperationInAssignDiceBooty(nextState as ChooseOperationInAssignDiceBootyState);
            }
            else if (previousState is AddDieToChestState && nextState is ChooseOperationInAssignDiceBootyState)
            {
                FinishAddDieToChest(previousState as AddDieToChestState);
                ResolveCommandPointsCountModified(previousState);
            }
            else if (previousState is MainCombatState && nextState is EndCombatState)
            {
                ResolveEndCombat();
            }
            else if (previousState is EndCombatState && nextState is ProcessScenarioFlowCombatState)
            {
                ResolveEndGame();
            }
            else if (previousState is ProcessScenarioFlowCombatState && nextState is EndCombatState)
            {
                ResolveEndGame();
            }
            else if (previousState is EndCombatState && nextState is MainCombatState)
            {
                FinishEndCombat();
            }
            
            // On entering the hit resolver from anywhere other than the after-damage resolver, the
            // previous state decides how hits are shown. After a superburn, hits start only after
            // the initiative animation, through FinishSuperburn.
            if (nextState is HitResolverCombatState && !(previousState is AfterDamageEffectsResolverCombatState))
            {
                if (previousState is FireSingleSalvoCombatState)
                {
                    _uiCombatLog.ParseSalvoMessage(_combatFsm.CombatData);
                    PrepareResolveHits();
                }
                else if (previousState is TakeDamageEffectCombatState)
                {
                    PrepareResolveHits();
                }
                else if (previousState is SuperBurnCombatState)
                {
                    FinishSuperburn();
                }
                else if (previousState is BurnCombatState)
                {
                    FinishBurn();
                    PrepareResolveHits();
                }
                else if (previousState is HealthImpactEnvironmentEffectCombatState)
                {
                    PrepareResolveHits();
                }
            }
            
            else if (previousState is HitResolverCombatState)
            {
                FinishResolveHits();
            }

            // These checks are independent ifs, so one transition can finish deaths, apply stunned
            // marks and start or finish heals together.
            if (previousState is DeathResolverCombatState)
            {
                FinishResolveDeaths();
            }

            if (previousState is StunnedResolverCombatState)
            {
                FinishResolveStunned(previousState as StunnedResolverCombatState);
            }
            
            if (nextState is HealResolverCombatState)
            {
                ResolveHeals();
            }
            else if (previousState is HealResolverCombatState)
            {
                FinishResolveHeals();
            }
        }

        /// <summary>
        /// Pauses, plays the acid wave animation with an empty completion callback, and unpauses
        /// after a fixed two seconds, whether or not the animation has ended.
        /// </summary>
        private IEnumerator PrepareHealthImpactEnvironmentEffect()
        {
            _combatFsm.Pause();
            _hbdAudioManager.PlaySound(SoundAssetID.AcidSeaExplosion); 
            _waveMaker.PlayAnimationOnWaves(WaveType.ExplosiveStain, AnimationType.Attack, OnAcidWaveAnimationsEnded);
            yield return new WaitForSeconds(2);
            _combatFsm.Unpause();
        }

        /// <summary>
        /// When the appearance manager is enabled, the entrance cinematic runs with the FSM paused
        /// and InitializeUI runs from its callback. Otherwise the UI is built at once.
        /// </summary>
        private void InitializeCombat()
        {
            _hbdAudioManager.PlayAmbient(SoundAssetID.CombatAmbient);
            _uiCombatBoardView.Initialize();
            _uiCombatBoardView.RefreshView(_combatAppearanceManager.enabled);
            
            if (_combatAppearanceManager.enabled)
            {
                PlayCombatAppearance();
            }
            else
            {
                InitializeUI();
            }
        }

        private void PlayIntro()
        {
            if (_combatIntroScreen.gameObject.activeInHierarchy)
            {
                _combatFsm.Pause();
                _combatIntroScreen.OnCloseScreen += OnCombatIntroScreenClose;
                _combatIntroScreen.PlayIntro();
            }
        }

        private void OnAcidWaveAnimationsEnded()
        {
        }

        /// <summary>
        /// The camera enter transition and the appearance sequence start together.
        /// OnCombatIntroScreenClose unpauses the FSM and builds the UI when the sequence completes.
        /// </summary>
        private void PlayCombatAppearance()
        {
            _combatFsm.Pause();
            _proCamera2DTransitionsFx.TransitionEnter();
            _combatAppearanceManager.Run(_combatFsm.CombatData, OnCombatIntroScreenClose);
        }

        private void OnCombatIntroScreenClose()
        {
            _combatFsm.Unpause();
            InitializeUI();
        }

        /// <summary>
        /// Builds the combat panels once the combat board exists. It also subscribes the banner
        /// completion handler, so phase banners can resume the FSM only after this has run.
        /// </summary>
        private void InitializeUI()
        {
            _uiCharacterPanel.Initialize();
            _uiCombatLog.Initialize();
            _uiDiceManagersView.Initialize();
            _uiCombatManager.RefreshCommandPointsView();
            _uiCombatManager.RefreshDiceModificatorsView();
            _mainCamera.RemoveAllCameraTargets(0);
            _uiPhaseInformer.OnPhaseAnimationCompleted += OnHideSectionInfoCompletedInEndTurn;
            _uiCombatManager.InitializeChestPool();
            _uiCombatManager.RefreshCaptain();
            _uiDicePlunger.Initialize();
            
            // Scenario configs can hide command points, dice modifiers and the initiative view for
            // the whole combat.
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoCommandPoints))
            {
                _uiDiceManagersView.ShowHideCommandPointElements(false,false);
            }

            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoDiceModificators))
            {
                _uiDiceManagersView.ShowHideDiceModificators(false, false);
            }


            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative))
            {
                _uiCombatInitiative.ForceOffView();
            }
        }

        /// <summary>
        /// The request's contents are not read; only the command point view is refreshed.
        /// </summary>
        private void ProcessCollectCommandPointsRequests(CollectCommandPointsRequest collectCommandPointsRequest)
        {
            _uiCombatManager.RefreshCommandPointsView();
        }

        /// <summary>
        /// The FSM pauses only when the aim sequence actually played. OnResolveSingleAssignSalvo
        /// then unpauses it.
        /// </summary>
        private void ResolveSingleAssignSalvo(SingleAssignSalvoRequest singleAssignSalvoRequest)
        {
            bool aimSalvoPlayed = _uiCombatManager.PlaySalvoAimSequence(singleAssignSalvoRequest.InteractionCoordinate, OnResolveSingleAssignSalvo);
            if (aimSalvoPlayed)
            {
                _combatFsm.Pause();
            }
        }

        private void OnResolveSingleAssignSalvo()
        {
            _combatFsm.Unpause();
        }
        
        /// <summary>
        /// Fog at sea is cleared at the start of every turn. The turn continues once the scenario
        /// flow calls ProcessScenarioFlowDefaultFinal.
        /// </summary>
        private void PrepareBeginTurn()
        {
            _uiCombatManager.TurnOnFogAtSea(false);
            
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        private void ProcessScenarioFlowDefaultFinal()
        {
            _combatFsm.Unpause();
        }

        private void FinishBeginTurn()
        {
            _uiCombatManager.ClearDiceIconsAtAllActivities();
        }

        /// <summary>
        /// For every hit, two modifier changes are announced on the hit's destination: Poisoned -1
        /// and Seduce -1. For example, two hits give four entries. With no hits, the FSM is not
        /// paused and hit resolution starts straight away.
        /// </summary>
        private void PrepareApplyPoisonSkillEffect()
        {
            if (_combatFsm.CombatData.Hits.Count > 0)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                for (var hitIndex = 0; hitIndex < _combatFsm.CombatData.Hits.Count; hitIndex++)
                {
                    ModifierChangedData modifierChangedData = new ModifierChangedData();
                    modifierChangedData.KindId = _combatFsm.CombatData.Hits[hitIndex].DestinationCoordinate.KindId;
                    modifierChangedData.EntityId = _combatFsm.CombatData.Hits[hitIndex].DestinationCoordinate.combatEntityId;
                    modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.PoisonedModifier);
                    modifierChangedData.ModifierQuantity = -1;

                    dataList.Add(modifierChangedData);
                    
                    modifierChangedData = new ModifierChangedData();
                    modifierChangedData.KindId = _combatFsm.CombatData.Hits[hitIndex].DestinationCoordinate.KindId;
                    modifierChangedData.EntityId = _combatFsm.CombatData.Hits[hitIndex].DestinationCoordinate.combatEntityId;
                    modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.SeduceModifier);
                    modifierChangedData.ModifierQuantity = -1;

                    dataList.Add(modifierChangedData);
                }	
                
                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_PoisonShout", OnAnnounceApplyPoisonEffectCompleted);
            }
            else
            {
                PrepareResolveHits();
            }
        }

        /// <summary>
        /// Unpause comes before PrepareResolveHits, whose hit chain pauses the FSM again when there
        /// are hits.
        /// </summary>
        private void OnAnnounceApplyPoisonEffectCompleted()
        {
            _combatFsm.Unpause();
            PrepareResolveHits();
        }

        /// <summary>
        /// Hits are taken from the bleeding list, but the announcement is built from
        /// CombatData.Hits, one Bleeding -1 entry per hit. This path skips the scenario flow and
        /// calls PrepareResolveHitsCore directly.
        /// </summary>
        private void PrepareBleedingResolver(BleedingResolverCombatState bleedingResolverCombatState)
        {
            _hitListToProcess = bleedingResolverCombatState.BleedingList;
            if (_combatFsm.CombatData.Hits.Count > 0)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                for (var hitIndex = 0; hitIndex < _combatFsm.CombatData.Hits.Count; hitIndex++)
                {
                    ModifierChangedData modifierChangedData = new ModifierChangedData();
                    modifierChangedData.KindId = _combatFsm.CombatData.Hits[hitIndex].DestinationCoordinate.KindId;
                    modifierChangedData.EntityId = _combatFsm.CombatData.Hits[hitIndex].DestinationCoordinate.combatEntityId;
                    modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.BleedingModifier);
                    modifierChangedData.ModifierQuantity = -1;

                    dataList.Add(modifierChangedData);
                }	
                
                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_BleedingShout", OnAnnounceBleedingResolveCompleted);
            }
            else
            {
                PrepareResolveHitsCore();
            }
        }

        private void OnAnnounceBleedingResolveCompleted()
        {
            _combatFsm.Unpause();
            PrepareResolveHitsCore();
        }
        
        /// <summary>
        /// One PinDown -1 entry is made per listed entity, all under the state's KindId. The FSM is
        /// paused without any check and resumes only through the announcement callback.
        /// </summary>
        private void PrepareApplyPinnedDownSkillEffect(RemovePinnedDownSkillEffectState removePinnedDownSkillEffectState)
        {
            _combatFsm.Pause();
            List<ModifierChangedData> dataList = new List<ModifierChangedData>();

            for (var id = 0; id < removePinnedDownSkillEffectState.CombatEntityIds.Count; id++)
            {
                ModifierChangedData modifierChangedData = new ModifierChangedData();
                modifierChangedData.KindId = removePinnedDownSkillEffectState.KindId;
                modifierChangedData.EntityId = removePinnedDownSkillEffectState.CombatEntityIds[id];
                modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.PinDownModifier);
                modifierChangedData.ModifierQuantity = -1;

                dataList.Add(modifierChangedData);
            }

            _uiCombatManager.AnnounceEffectChanged(dataList, "STR_RemovePinDownShout", OnAnnounceRemovePinDownCompleted);
        }

        private void OnAnnounceRemovePinDownCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Announces a single PinDown +1 on the acting entity of the pin-down action.
        /// </summary>
        private void PrepareExecutePinDown(ExecutePinDownCombatState executePinDownCombatState)
        {
            _combatFsm.Pause();
            List<ModifierChangedData> dataList = new List<ModifierChangedData>();

            ModifierChangedData modifierChangedData = new ModifierChangedData();
            modifierChangedData.KindId = executePinDownCombatState.ActionCoordinate.KindId;
            modifierChangedData.EntityId = executePinDownCombatState.ActionCoordinate.CombatEntityId;
            modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.PinDownModifier);
            modifierChangedData.ModifierQuantity = 1;
            dataList.Add(modifierChangedData);

            _uiCombatManager.AnnounceEffectChanged(dataList, "STR_ExecutePinDownShout", OnAnnounceExecutePinDownCompleted);
        }

        private void OnAnnounceExecutePinDownCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Only an applied pin-down pauses and announces. Otherwise the transition passes with no
        /// UI change.
        /// </summary>
        private void FinishAddPinDownActionEffect(PinDownActionEffectCombatState pinDownActionEffectCombatState)
        {
            if (pinDownActionEffectCombatState.IsApplied)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                ModifierChangedData modifierChangedData = new ModifierChangedData();
                modifierChangedData.KindId = pinDownActionEffectCombatState.KindIdActionTarget;
                modifierChangedData.EntityId = pinDownActionEffectCombatState.CombatEntityActionTarget;
                modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.PinDownModifier);
                modifierChangedData.ModifierQuantity = 1;
                dataList.Add(modifierChangedData);

                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_AddPinDownShout", OnAnnounceAddPinDownCompleted);
            }
        }

        private void FinishExecuteActivity()
        {
            UnsetActionFromExecuteLayout();
        }

        private void OnAnnounceAddPinDownCompleted()
        {
            _combatFsm.Unpause();
        }
        
        /// <summary>
        /// Shows the localized text for a seduce that seduced nobody for five seconds, with the FSM
        /// paused, then clears it and resumes.
        /// </summary>
        private IEnumerator NoSeduceAction(ActionCoordinate actionCoordinate)
        {
            _combatFsm.Pause();
            _uiCombatManager.SetActionTemporarySpecialDescription(actionCoordinate, _hbdLocaleManager.GetString("STR_FinishSeduceWithoutSeducing", true));
            yield return new WaitForSeconds(5);
            _uiCombatManager.SetActionTemporarySpecialDescription(actionCoordinate, string.Empty);
            _combatFsm.Unpause();
        }
        
        /// <summary>
        /// The managers, stats and log are always refreshed. An applied seduce then announces
        /// Seduce +1 on its target; otherwise the five-second text coroutine runs.
        /// </summary>
        private void FinishAddSeduceActionCombatState(SeduceActionCombatState seduceActionCombatState)
        {
            _uiCombatManager.RefreshKindCombatManagers();  
            _uiCombatManager.RefreshStats();
            _uiCombatLog.ParseEffectMessage(_combatFsm.CombatData, seduceActionCombatState.ActionCoordinate);
            if (seduceActionCombatState.IsApplied)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                ModifierChangedData modifierChangedData = new ModifierChangedData();
                modifierChangedData.KindId = seduceActionCombatState.KindIdActionTarget;
                modifierChangedData.EntityId = seduceActionCombatState.CombatEntityActionTarget;
                modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.SeduceModifier);
                modifierChangedData.ModifierQuantity = 1;

                dataList.Add(modifierChangedData);

                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_AddSeduceShout", OnAnnounceAddSeduceCompleted);
            }
            else
            {
                StartCoroutine(NoSeduceAction(seduceActionCombatState.ActionCoordinate));
            }
        }

        private void OnAnnounceAddSeduceCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Only an applied removal pauses. The announcement callback starts
        /// RemoveSeduceRefreshment, which does the unpausing.
        /// </summary>
        private void FinishRemoveSeduceActionCombatState(RemoveSeduceActionCombatState removeSeduceActionCombatState)
        {
            _uiCombatLog.ParseEffectMessage(_combatFsm.CombatData, removeSeduceActionCombatState.ActionCoordinate);
            if (removeSeduceActionCombatState.IsApplied)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                ModifierChangedData modifierChangedData = new ModifierChangedData();
                modifierChangedData.KindId = removeSeduceActionCombatState.ActionCoordinate.KindId;
                modifierChangedData.EntityId = removeSeduceActionCombatState.ActionCoordinate.CombatEntityId;
                modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.SeduceModifier);
                modifierChangedData.ModifierQuantity = 1;
                dataList.Add(modifierChangedData);

                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_RemoveSeduceShout", () => { StartCoroutine(RemoveSeduceRefreshment(removeSeduceActionCombatState)); });
            }
        }

        /// <summary>
        /// Waits one frame before refreshing the actions of the acting kind's entities, and another
        /// before refreshing all kind managers. Only then is the FSM resumed.
        /// </summary>
        IEnumerator RemoveSeduceRefreshment(RemoveSeduceActionCombatState removeSeduceActionCombatState)
        {
            yield return new WaitForEndOfFrame();
            KindData kindData = _combatFsm.CombatData.KindDataForID(removeSeduceActionCombatState.ActionCoordinate.KindId);
            IKindCombatManager kindCombatManager = _uiCombatManager.GetProperKindCombatManager(kindData);
            kindCombatManager.RefreshCombatEntityActions();
            yield return new WaitForEndOfFrame();
            _uiCombatManager.RefreshKindCombatManagers();
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Pauses unconditionally and announces Poisoned +1 for each target in the state's target
        /// list.
        /// </summary>
        private void FinishAddPoisonDamageActionEffectCombatState(PoisonDamageActionEffectCombatState poisonDamageActionEffectCombatState)
        {
            _uiCombatManager.RefreshStats();
            _combatFsm.Pause();
            List<ModifierChangedData> dataList = new List<ModifierChangedData>();

            for (var id = 0; id < poisonDamageActionEffectCombatState.Targets.Count; id++)
            {
                ModifierChangedData modifierChangedData = new ModifierChangedData();
                modifierChangedData.KindId = poisonDamageActionEffectCombatState.Targets[id].DestinationKindId;
                modifierChangedData.EntityId = poisonDamageActionEffectCombatState.Targets[id].DestinationCombatId;
                modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.PoisonedModifier);
                modifierChangedData.ModifierQuantity = 1;

                dataList.Add(modifierChangedData);
            }
            
            _uiCombatManager.AnnounceEffectChanged(dataList, "STR_AddPoisonShout", OnAnnounceAddPoisonCompleted);
        }

        private void OnAnnounceAddPoisonCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// KindIdActionTargets and CombatEntityActionTargets are read at the same index, so the
        /// second list must be at least as long as the first. Every entry announces Bleeding -1.
        /// </summary>
        private void FinishAddBleedingEffectCombatState(BleedingEffectCombatState bleedingEffectCombatState)
        {
            _uiCombatManager.RefreshStats();
            _combatFsm.Pause();
            List<ModifierChangedData> dataList = new List<ModifierChangedData>();

            for (var id = 0; id < bleedingEffectCombatState.KindIdActionTargets.Count; id++)
            {
                ModifierChangedData modifierChangedData = new ModifierChangedData();
                modifierChangedData.KindId = bleedingEffectCombatState.KindIdActionTargets[id];
                modifierChangedData.EntityId = bleedingEffectCombatState.CombatEntityActionTargets[id];
                modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.BleedingModifier);
                modifierChangedData.ModifierQuantity = -1;

                dataList.Add(modifierChangedData);
            }
            
            _uiCombatManager.AnnounceEffectChanged(dataList, "STR_AddBleedingShout", OnAnnounceAddBleedingCompleted);
        }

        private void OnAnnounceAddBleedingCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Merges repeated entity IDs into one entry with a higher count. For example, expired IDs
        /// [a, a, b] give a:2 and b:1. The Find lambda reads the loop variable id while Find is
        /// still running, so it sees the current index. An empty list does not pause.
        /// </summary>
        private void FinishPoisonExpired(PoisonExpiredCombatState poisonExpiredCombatState)
        {
            if (poisonExpiredCombatState.ExpiredCombatEntityIds.Count > 0)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                for (var id = 0; id < poisonExpiredCombatState.ExpiredCombatEntityIds.Count; id++)
                {
                    ModifierChangedData modifierChangedData =
                        dataList.Find(x =>
                            x.EntityId == poisonExpiredCombatState.ExpiredCombatEntityIds[id]);
                    if (modifierChangedData != null)
                    {
                        modifierChangedData.ModifierQuantity++;
                    }
                    else
                    {
                        modifierChangedData = new ModifierChangedData();
                        modifierChangedData.KindId = poisonExpiredCombatState.KindId;
                        modifierChangedData.EntityId = poisonExpiredCombatState.ExpiredCombatEntityIds[id];
                        modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.PoisonedModifier);
                        modifierChangedData.ModifierQuantity = 1;
                        dataList.Add(modifierChangedData);
                    }
                }

                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_RemovePoisonShout",
                    OnAnnounceRemovePoisonCompleted);
            }
        }

        /// <summary>
        /// Unlike poison expiry, repeated IDs are not merged, so each expired ID gets its own
        /// Bleeding -1 entry. Completion reuses the poison unpause callback.
        /// </summary>
        private void FinishBleedingExpired(BleedingExpiredCombatState bleedingExpiredCombatState)
        {
            if (bleedingExpiredCombatState.ExpiredCombatEntityIds.Count > 0)
            {
                _combatFsm.Pause();
                List<ModifierChangedData> dataList = new List<ModifierChangedData>();

                for (var id = 0; id < bleedingExpiredCombatState.ExpiredCombatEntityIds.Count; id++)
                {
                    ModifierChangedData modifierChangedData = new ModifierChangedData();
                    modifierChangedData.KindId = bleedingExpiredCombatState.KindId;
                    modifierChangedData.EntityId = bleedingExpiredCombatState.ExpiredCombatEntityIds[id];
                    modifierChangedData.ModifierType = typeof(Data.Action.ActionModifier.BleedingModifier);
                    modifierChangedData.ModifierQuantity = -1;

                    dataList.Add(modifierChangedData);
                }

                _uiCombatManager.AnnounceEffectChanged(dataList, "STR_RemoveBleedingShout",
                    OnAnnounceRemovePoisonCompleted);
            }
        }

        private void OnAnnounceRemovePoisonCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Hides and disallows the kind UI for the roll. The dice plunger is shown only when the
        /// rules give a non-zero number of dice to roll, and DicePlungerShowCompleted resumes the
        /// FSM.
        /// </summary>
        private void PrepareRollingDice()
        {
            _uiCombatBoardView.RefreshView(false);
            SetKindUiVisibilityAllowance(false);
            _uiCombatManager.HideKindCombatManager();
            
            _uiCombatInitiative.OnRollingDicePrepared();
            
            BasePlayer player = PlayerHelper.PlayerForKindID(_combatFsm.CombatData.CurrentKindID, _combatFsm.Players);
            bool isHuman = player is HumanPlayer;
            
            if (_combatFsm.CombatRules.GetDiceCountToRollForFreeDicePool(_combatFsm.CombatData) != 0)
            {
                _uiDicePlunger.Show(isHuman, DicePlungerShowCompleted);
                _combatFsm.Pause();
            }
            else
            {
                PrepareRollingDiceCompleted();
            }
        }

        private void DicePlungerShowCompleted()
        {
            _combatFsm.Unpause();
            PrepareRollingDiceCompleted();
        }

        /// <summary>
        /// The scenario flow runs before the FSM continues. Its final callback unpauses.
        /// </summary>
        private void PrepareRollingDiceCompleted()
        {
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        /// <summary>
        /// Pauses only when some entity needs dice, and sizes the free pool to that count. When
        /// pending dice exist, the dice managers appear only after the pending pool's show
        /// animation; otherwise they appear at once. OnAssignDiceToFreeDicePoolCompleted resumes
        /// the FSM.
        /// </summary>
        private void FinishRollingDice()
        {
            if (_combatFsm.CombatData.AllCombatEntitesWithDiceRequirements() != 0)
            {
                _combatFsm.Pause();
            }

            _uiFreeDicePool.SetSlotsCount(_combatFsm.CombatData.AllCombatEntitesWithDiceRequirements());
            _uiDiceManagersView.AddListenerOnShowAnimationCompleted(OnShowFreeDicePoolAnimationCompleted);
            _uiCombatManager.RefreshCommandPointsView();
            _uiCombatManager.RefreshDiceModificatorsView();
            _uiFreeDicePool.EnableEndAssign(false);
            if (_uiPendingDicePool.SlotsCount > 0)
            {
                _uiPendingDicePool.AddListenerOnShowAnimationCompleted(OnShowPendingDicePoolAfterRollingDiceAnimationCompleted);
            }
            else
            {
                _uiDiceManagersView.ShowHideView(true);
            }
            _uiPendingDicePool.ResolveVisibility();
        }

        /// <summary>
        /// A one-shot listener that removes itself before showing the dice managers.
        /// </summary>
        private void OnShowPendingDicePoolAfterRollingDiceAnimationCompleted()
        {
            _uiPendingDicePool.RemoveListenerOnShowAnimationCompleted(OnShowPendingDicePoolAfterRollingDiceAnimationCompleted);
            _uiDiceManagersView.ShowHideView(true);
        }

        /// <summary>
        /// Resolves the UI container of an action from its kind, entity ID and action index.
        /// </summary>
        private ICombatActionContainerView GetCombatActionContainerView(ActionCoordinate actionCoordinate)
        {
            IKindCombatManager uiKindCombatManager = _uiCombatManager.GetKindCombatManagerForKindId(actionCoordinate.KindId);
            return uiKindCombatManager.GetCombatActionContainerViewByActionIndex(actionCoordinate.CombatEntityId, actionCoordinate.ActionIndex);
        }

        private UI_DiceActivationSlotsManager GetDiceActivationSlotsManager(ActionCoordinate actionCoordinate)
        {
            return GetCombatActionContainerView(actionCoordinate).GetCombatActionView().DiceActivationSlotsManager;
        }
        
        /// <summary>
        /// Does nothing unless the destination action is fully set. Otherwise it collects the dice
        /// shown on the source activator, clears its slots, and moves the dice to the destination's
        /// first slot. The counter goes up once per die before that die starts moving. With no
        /// dice, the FSM is not paused and no callback runs.
        /// </summary>
        private IEnumerator FinishClearActivityCombatState(ClearActivityCombatState clearActivityCombatState)
        {
            if (clearActivityCombatState.DestionationActionCoordinate== null ||
                clearActivityCombatState.DestionationActionCoordinate.KindId == KindID.None ||
                clearActivityCombatState.DestionationActionCoordinate.CombatEntityId == string.Empty)
            {
                yield break;
            }

            _sActionCoordinate = clearActivityCombatState.DestionationActionCoordinate;
            
            UI_DiceActivationSlotsManager sourceSlotsManager = GetDiceActivationSlotsManager(clearActivityCombatState.SourceActionCoordinate);
            UI_DiceActivationSlotsManager destinationSlotsManager = GetDiceActivationSlotsManager(clearActivityCombatState.DestionationActionCoordinate);
            
            _sDiceHelperList.Clear();
            sourceSlotsManager.GetAllDiceControllers(_sDiceHelperList);
            sourceSlotsManager.CleanUpSlots(false);

            UI_DiceSlot destinationSlot = destinationSlotsManager.SlotAt(0);
            _currentDiceIndex = 0;

            if (_sDiceHelperList.Count > 0)
            {
                _combatFsm.Pause();
            }
            
            sourceSlotsManager.gameObject.SetActive(true);
            sourceSlotsManager.tSlotsParent.gameObject.SetActive(true);
            // Dice begin moving only after one end-of-frame wait that follows activating the
            // source slot objects.
            yield return new WaitForEndOfFrame();
            
            for (var i = 0; i < _sDiceHelperList.Count; ++i)
            {
                _currentDiceIndex++;
                _hbdAudioManager.PlaySound(SoundAssetID.DiceDrag);
                _sDiceHelperList[i].MoveDieToParentSlot(destinationSlot.transform, OnAssignDicePoolCompleted);
            }
        }

        /// <summary>
        /// When the last move finishes, the moved dice are destroyed and the destination action
        /// view is redrawn from data using _sActionCoordinate, then the FSM resumes.
        /// </summary>
        private void OnAssignDicePoolCompleted(UI_DiceController uiDiceController)
        {
            _currentDiceIndex--;
            _hbdAudioManager.PlaySound(SoundAssetID.AssignDice);

            if (_currentDiceIndex == 0)
            {
                for (int i = 0; i < _sDiceHelperList.Count; ++i)
                {
                    _diceRollingManager.DestroyDice(_sDiceHelperList[i].gameObject);
                }

                CombatEntityData combatEntityData =
                    _combatFsm.CombatData.KindDataForID(_sActionCoordinate.KindId).CombatEntityForId(_sActionCoordinate.CombatEntityId);
                CombatActionData combatActionData = combatEntityData.Actions[_sActionCoordinate.ActionIndex] as CombatActionData;

                GetCombatActionContainerView(_sActionCoordinate).RefreshView(combatEntityData, combatActionData);
                _combatFsm.Unpause();
            }
        }
        
        /// <summary>
        /// For each die on the summoning action, creates a new die with a value from
        /// SummonDiceNewValue and places it in the pending pool. Its slot index is
        /// PendingDicePool.Count - summonCount + i, so the summoned dice fill the last slots. For
        /// example, 5 pending and 2 summoned use slots 3 and 4. The helper list holds the new dice,
        /// not the source ones.
        /// </summary>
        private IEnumerator FinishSummonState(SummonActionCombatState summonActionCombatState)
        {
            _combatFsm.Pause();
            UI_DiceActivationSlotsManager sourceSlotsManager = GetDiceActivationSlotsManager(summonActionCombatState.ActionCoordinate);
            List<UI_DiceController> summonDice = new List<UI_DiceController>();
            _sDiceHelperList.Clear();
            sourceSlotsManager.GetAllDiceControllers(summonDice);
            sourceSlotsManager.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            
            _currentDiceIndex = 0;
            _uiPendingDicePool.SetSlotsCount(_combatFsm.CombatData.PendingDicePool.Count);
            yield return new WaitForEndOfFrame();
            for (var i = 0; i < summonDice.Count; ++i)
            {
                int summonNewDiceValue =
                    _combatFsm.CombatData.SummonDiceNewValue(summonActionCombatState.SummonActionEffect(),
                        summonActionCombatState.ActionCoordinate);
                UI_DiceController uiDiceController = _diceRollingManager.CreateDie(summonDice[i].transform.position,
                    summonNewDiceValue, true, true, false, null, null);
                yield return new WaitForEndOfFrame();
                _sDiceHelperList.Add(uiDiceController);
                _currentDiceIndex++;
                uiDiceController.SetDiceToAssignedState();
                var pendingPoolSlotIndex = _combatFsm.CombatData.PendingDicePool.Count - (summonDice.Count) + i;
                uiDiceController.transform.SetParent(_uiPendingDicePool.SlotTransform(pendingPoolSlotIndex));

                _uiCombatManager.AnimateDiceShaking(uiDiceController, OnCreateDiceOnSummonStateEnded, true);
            }
            
        }
        
        /// <summary>
        /// Once the last shake finishes, the pending pool is shown. Only the die whose animation
        /// ended last is moved to the scene root.
        /// </summary>
        private void OnCreateDiceOnSummonStateEnded(GameObject animatedObject)
        {
            _currentDiceIndex--;
            if (_currentDiceIndex == 0)
            {
                _uiPendingDicePool.AddListenerOnShowAnimationCompleted(OnShowPendingDicePoolAnimationCompleted);
                animatedObject.transform.SetParent(transform.root);
                _uiPendingDicePool.Show();
            }
        }
        
        private void OnShowPendingDicePoolAnimationCompleted()
        {
            _uiPendingDicePool.RemoveListenerOnShowAnimationCompleted(OnShowPendingDicePoolAnimationCompleted);
            StartCoroutine(AssignDiceToPendingPool());
        }

        /// <summary>
        /// Each die fires two callbacks, one from the grow reset and one from the move, so the
        /// counter goes up by 2 per die. For example, 3 dice give 6 callbacks before
        /// StopAssignDiceToPendingDicePool starts.
        /// </summary>
        private IEnumerator AssignDiceToPendingPool()
        {
            yield return new WaitForEndOfFrame();
            _currentDiceIndex = 0;
            for (var i = 0; i < _sDiceHelperList.Count; ++i)
            {
                _hbdAudioManager.PlaySound(SoundAssetID.DiceDrag);
                int pendingPoolSlotIndex = _combatFsm.CombatData.PendingDicePool.Count - _sDiceHelperList.Count + i;
                _currentDiceIndex+= 2;
                _tweenAnimationsUtils.ResetGrowAnimation(_sDiceHelperList[i].gameObject, 0.5f, OnAssignDiceToPendingDicePoolCompleted);
                _sDiceHelperList[i].MoveDieToParentSlot(_uiPendingDicePool.SlotTransform(pendingPoolSlotIndex), OnAssignDiceToPendingDicePoolCompleted);
            }
        }

        private void OnAssignDiceToPendingDicePoolCompleted(object target)
        {
            _currentDiceIndex--;
            _hbdAudioManager.PlaySound(SoundAssetID.AssignDice);
            if (_currentDiceIndex == 0)
            {
                StartCoroutine(StopAssignDiceToPendingDicePool());
            }
        }

        /// <summary>
        /// After one second the temporary dice are destroyed and the pending pool redraws from
        /// data. The chain then goes on to freeze, hide and finally unpause.
        /// </summary>
        private IEnumerator StopAssignDiceToPendingDicePool()
        {
            yield return new WaitForSeconds(1);
            
            for (var i = 0; i < _sDiceHelperList.Count; ++i)
            {
                _diceRollingManager.DestroyDice(_sDiceHelperList[i].gameObject);
            }


            _uiPendingDicePool.OnPreparingDiceCompleted += OnRefreshingPendingDicePoolCompleted;
            _uiPendingDicePool.RefreshView();
        }

        private void OnRefreshingPendingDicePoolCompleted()
        {
            _uiPendingDicePool.OnPreparingDiceCompleted -= OnRefreshingPendingDicePoolCompleted;
            _uiPendingDicePool.AddListenerOnHideAnimationCompleted(OnHidingPendingDicePoolCompleted);
            _uiPendingDicePool.FreezeAllDiceControllers(true);
            _uiPendingDicePool.Hide();
        }
        
        private void OnHidingPendingDicePoolCompleted()
        {
            _uiPendingDicePool.RemoveListenerOnHideAnimationCompleted(OnHidingPendingDicePoolCompleted);
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Moves the pending pool's dice controllers into the rolling manager's list and empties
        /// the helper list. The free pool then takes its dice from that list according to
        /// FreeDicePoolData.
        /// </summary>
        private void OnShowFreeDicePoolAnimationCompleted()
        {
            _uiDiceManagersView.RemoveListenerOnShowAnimationCompleted(OnShowFreeDicePoolAnimationCompleted);
            _uiFreeDicePool.OnPreparingDiceCompleted += OnAssignDiceToFreeDicePoolCompleted;
            
            _sDiceHelperList.Clear();
            _uiPendingDicePool.GetAllDiceControllers(_sDiceHelperList);
            for (var i = 0; i < _sDiceHelperList.Count; i++)
            {
                _uiPendingDicePool.RemoveDice(_sDiceHelperList[i]);
            }

            if (_sDiceHelperList != null)
            {
                _diceRollingManager.DiceControllers.AddRange(_sDiceHelperList);
                _sDiceHelperList.Clear();
            }

            _uiFreeDicePool.AssignDice(_combatFsm.CombatData.FreeDicePoolData, _diceRollingManager.DiceControllers);
        }
        
        /// <summary>
        /// Clears the pending pool and the rolling manager's list after assignment, then resumes
        /// the FSM.
        /// </summary>
        private void OnAssignDiceToFreeDicePoolCompleted()
        {
            _uiFreeDicePool.OnPreparingDiceCompleted -= OnAssignDiceToFreeDicePoolCompleted;
            _uiPendingDicePool.Hide();
            _uiPendingDicePool.SetSlotsCount(0);
            _diceRollingManager.DiceControllers.Clear();
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Shows the kind UI and the assign-dice stats layout. The FSM stays paused until the free
        /// pool reports that its refresh is complete.
        /// </summary>
        private void PrepareAssignDice()
        {
            _combatFsm.Pause();
            SetKindUiVisibilityAllowance(true);
            _uiCombatManager.ShowKindCombatManager();
            _uiCombatManager.SetStatsLayoutAssignDicePhase();
            _uiCombatInitiative.OnFreeDicePoolRefreshViewCompleted();
            
            _uiFreeDicePool.OnPreparingDiceCompleted += OnFreeDicePoolRefreshViewCompleted;
            _uiFreeDicePool.RefreshView(_combatFsm.CombatData.FreeDicePoolData);
        }

        private void OnFreeDicePoolRefreshViewCompleted()
        {
            _uiFreeDicePool.OnPreparingDiceCompleted -= OnFreeDicePoolRefreshViewCompleted;

            _combatFsm.Unpause();
        }
        
        private void FinishHealByCommandPoints()
        {
            _uiCombatManager.RefreshStats();
            _uiCombatManager.RefreshCommandPointsView();
        }

        /// <summary>
        /// Refreshes the dice and plays the initiative update. OnInitiativeAnimationEnd unpauses,
        /// in addition to the command point animation started by the caller.
        /// </summary>
        private void FinishRevalueDiceByCommandPoints()
        {
            _uiCombatManager.RefreshCommandPointsView();
            _uiFreeDicePool.RefreshView();
            _combatFsm.Pause();
            _uiCombatInitiative.OnRevalueDiceByCommandPoints(OnInitiativeAnimationEnd);
        }

        /// <summary>
        /// Re-enables undo and hides the kind UI while the plunger rerolls. The FSM resumes when
        /// the plunger's show completes.
        /// </summary>
        private void PrepareRerollDiceByCommandPoints()
        {
            _uiCombatManager.RefreshUndoButton(true);
            _uiDiceManagersView.ShowHideCommandPointElements(false, true);

            _uiCombatManager.HideKindCombatManager();

            BasePlayer player = PlayerHelper.PlayerForKindID(_combatFsm.CombatData.CurrentKindID, _combatFsm.Players);
            bool isHuman = player is HumanPlayer;
            _uiDicePlunger.Show(isHuman, DicePlungerShowAfterRerollDiceCompleted);
            _combatFsm.Pause();
        }

        private void DicePlungerShowAfterRerollDiceCompleted()
        {
            _combatFsm.Unpause();
        }

        private void FinishRerollDiceByCommandPoints()
        {
            _uiDiceManagersView.ShowHideCommandPointElements(true, false);
            _uiCombatManager.ShowKindCombatManager();
            _uiCombatManager.RefreshCommandPointsView();
            _uiFreeDicePool.RefreshView();
            _combatFsm.Pause();
            _uiCombatInitiative.OnRevalueDiceByCommandPoints(OnInitiativeAnimationEnd);
        }

        private void FinishExecuteActionByCommandPoints()
        {
            _uiCombatManager.RefreshCommandPointsView();
            _uiCombatManager.RefreshCurrentKindCombatManager();
        }

        /// <summary>
        /// Clears and hides all dice pools at the end of assignment, then continues through the
        /// scenario flow.
        /// </summary>
        private void FinishAssignDiceState()
        {
            _uiFreeDicePool.Clear();
            _uiDiceManagersView.ShowHideView(false);
            
            _uiPendingDicePool.Hide();
            _uiChestDicePool.Hide();

            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        private void FinishRandomImpactEnvironmentState()
        {
            _uiCombatManager.RefreshKindCombatManagers();
        }
        
        /// <summary>
        /// Burns MissingAssigns dice from the free pool one at a time, starting at index 0. This
        /// expects MissingAssigns to be at least 1 and at least that many non-null dice in the
        /// pool.
        /// </summary>
        private void PrepareSuperburn(SuperBurnCombatState superBurnCombatState)
        {
            _combatFsm.Pause();

            _burnsCount = superBurnCombatState.MissingAssigns;
            _diceToBurnBeginIndex = 0;
            SuperburnSingleDice();
        }

        /// <summary>
        /// Picks the first non-null die at or after the scan start and moves the start past it. For
        /// example, with a pool [null, d1, null, d2] and two burns, the first call takes index 1
        /// and the second takes index 3.
        /// </summary>
        private void SuperburnSingleDice()
        {
            bool found = false;
            for (var index = _diceToBurnBeginIndex;
                index < _combatFsm.CombatData.FreeDicePoolData.Count && !found;
                ++index)
            {
                if (_combatFsm.CombatData.FreeDicePoolData[index] != null)
                {
                    UI_DiceController uiDiceController =
                        _uiFreeDicePool.GetDiceControllerForDiceIndex(index);
                    _diceToBurnBeginIndex = index + 1;
                    _uiCombatManager.DisplayDiceBurn(uiDiceController, OnSuperburnSingleDice);
                    found = true;
                }
            }
        }

        private void OnSuperburnSingleDice()
        {
            _burnsCount--;
            if (_burnsCount == 0)
            {
                _combatFsm.Unpause();
            }
            else
            {
                SuperburnSingleDice();
            }
        }

        /// <summary>
        /// Pauses, then logs the burns and refreshes initiative. The hit chain started from
        /// OnInitiativeAnimationAfterSuperBurnEnd ends with Unpause.
        /// </summary>
        private void FinishSuperburn()
        {
            _combatFsm.Pause();
            _uiCombatInitiative.RefreshInitiativeBySuperBurn(OnInitiativeAnimationAfterSuperBurnEnd);
            _uiCombatLog.ParseBurns(_combatFsm.CombatData);
        }

        private void OnInitiativeAnimationAfterSuperBurnEnd()
        {
            PrepareResolveHits();
        }

        private void OnInitiativeAnimationEnd()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Reads the activator of the burned activity through kind, entity, action and activity
        /// indexes. It burns as many dice as DiceAssignedCount reports, one at a time.
        /// </summary>
        private void PrepareBurn(BurnCombatState burnCombatState)
        {
            _combatFsm.Pause();

            _sActionCoordinate = burnCombatState.ActionCoordinate;
            _diceActivatorToBurn =
                _combatFsm.CombatData.KindDataForID(_sActionCoordinate.KindId).CombatEntityForId(
                    _sActionCoordinate.CombatEntityId).Actions[_sActionCoordinate.ActionIndex].Activities[
                    _sActionCoordinate.ActivityIndex].Activator;
            _burnsCount = _diceActivatorToBurn.DiceAssignedCount();
            _diceToBurnBeginIndex = 0;
            BurnSingleDice();
        }

        private void BurnSingleDice()
        {
            bool found = false;
            for (var diceIndex = _diceToBurnBeginIndex;
                diceIndex < _diceActivatorToBurn.DiceAssigned.Count && !found;
                ++diceIndex)
            {
                if (_diceActivatorToBurn.DiceAssigned[diceIndex] != null)
                {
                    // Builds an action-slot coordinate for the die at this index so the combat
                    // manager can find its UI controller.
                    DiceCoordinate diceCoordinate = new DiceCoordinate(DiceSlotType.Action, _sActionCoordinate.KindId);
                    ActionDiceCoordinateDetails actionDiceCoordinateDetails =
                        new ActionDiceCoordinateDetails(_sActionCoordinate);
                    actionDiceCoordinateDetails.DiceIndex = diceIndex;
                    diceCoordinate.DiceCoordinateDetails = actionDiceCoordinateDetails;
                    UI_DiceController uiDiceController =
                        _uiCombatManager.GetCombatActionDiceController(diceCoordinate);
                    _diceToBurnBeginIndex = diceIndex + 1;

                    _uiCombatManager.DisplayDiceBurn(uiDiceController, OnBurnSingleDice);
                    found = true;
                }
            }
        }

        private void OnBurnSingleDice()
        {
            _burnsCount--;
            if (_burnsCount == 0)
            {
                _combatFsm.Unpause();
            }
            else
            {
                BurnSingleDice();
            }
        }

        private void FinishBurn()
        {
            _uiCombatLog.ParseBurns(_combatFsm.CombatData);
        }

        /// <summary>
        /// Skips effects without an action, dice-change effects, coordinates that are not set,
        /// missing entities and HiveStunned actions. For a human player, multi-target damage or
        /// medic effects use non-blocking mode. AI turns and all other effects block, which can
        /// require a click before the FSM continues.
        /// </summary>
        private void PrepareEffect(EffectCombatState effectCombatState)
        {
            if (effectCombatState.ActionCoordinate.ActionIndex < 0 || effectCombatState is ChangeDiceEffectCombatState)
            {
                return;
            }

            if (effectCombatState.ActionCoordinate.KindId == KindID.None ||
                effectCombatState.ActionCoordinate.CombatEntityId == string.Empty)
            {
                return;
            }
            
            CombatEntityData combatEntityData = _combatFsm.CombatData
                .KindDataForID(effectCombatState.ActionCoordinate.KindId)
                .CombatEntityForId(effectCombatState.ActionCoordinate.CombatEntityId);
            if (combatEntityData == null)
            {
                return;
            }
            
            BaseAction baseAction = combatEntityData.Actions[effectCombatState.ActionCoordinate.ActionIndex];
            if (baseAction.SetupType == ActionSetupType.HiveStunned)
            {
                return;
            }
            
            bool isBlockMode = true;
            BasePlayer player = PlayerHelper.PlayerForKindID(_combatFsm.CombatData.CurrentKindID, _combatFsm.Players);
            if (player is HumanPlayer)
            {
                if (effectCombatState is AssignDamageEffectCombatState)
                {
                    AssignDamageEffectCombatState assignDamageEffectCombatState =
                        effectCombatState as AssignDamageEffectCombatState;
                    isBlockMode = !assignDamageEffectCombatState.IsManyTargets;
                }
                else if (effectCombatState is MedicEffectCombatState)
                {
                    MedicEffectCombatState medicEffectCombatState =
                        effectCombatState as MedicEffectCombatState;
                    isBlockMode = !medicEffectCombatState.IsManyTargets;
                }
            }
            
            SetActionToExecuteLayout(effectCombatState.ActionCoordinate, isBlockMode);
        }

        /// <summary>
        /// Logs the effect, then animates the listed dice removals one after another with the FSM
        /// paused. An empty list returns without pausing.
        /// </summary>
        private void FinishDiceRemoveActionEffectCombatState(EffectCombatState effectCombatState)
        {
            _uiCombatLog.ParseEffectMessage(_combatFsm.CombatData, effectCombatState.ActionCoordinate);
            
            DiceRemoveActionEffectCombatState diceRemoveActionEffectCombatState = effectCombatState as DiceRemoveActionEffectCombatState;

            _diceToRemoveCoordinates = diceRemoveActionEffectCombatState.DiceCoordinateList;
            if (_diceToRemoveCoordinates.Count == 0)
            {
                return;
            }
            
            _combatFsm.Pause();
            _currentDiceRemoveIndex = 0;
            _uiCombatManager.DisplayDiceRemoveActionEffect(_diceToRemoveCoordinates[_currentDiceRemoveIndex], OnDisplayDiceRemoveActionEffectCompleted);
        }

        /// <summary>
        /// Only the first removal uses the with-condition display and the action coordinate. Later
        /// removals go through OnDisplayDiceRemoveActionEffectCompleted, which uses the plain
        /// display.
        /// </summary>
        private void FinishDiceRemoveActionWithConditionEffectCombatState(EffectCombatState effectCombatState)
        {
            _uiCombatManager.SetStatsLayoutAssignDicePhase();
            _uiCombatLog.ParseEffectMessage(_combatFsm.CombatData, effectCombatState.ActionCoordinate);
            
            DiceRemoveConditionsCombatState diceRemoveConditionsCombatState = effectCombatState as DiceRemoveConditionsCombatState;

            _diceToRemoveCoordinates = diceRemoveConditionsCombatState.DiceCoordinateList;
            if (_diceToRemoveCoordinates.Count == 0)
            {
                return;
            }
            
            _combatFsm.Pause();
            _currentDiceRemoveIndex = 0;
            _uiCombatManager.DisplayDiceRemoveWithConditionActionEffect(effectCombatState.ActionCoordinate, _diceToRemoveCoordinates[_currentDiceRemoveIndex], OnDisplayDiceRemoveActionEffectCompleted);
        }
        
        /// <summary>
        /// Shows the localized text for a spawn that spawned nothing for five seconds, then
        /// refreshes the board and managers and resumes.
        /// </summary>
        private IEnumerator AfterNotSpawnEntity(ActionCoordinate actionCoordinate)
        {
            _combatFsm.Pause();
            _uiCombatManager.SetActionTemporarySpecialDescription(actionCoordinate, _hbdLocaleManager.GetString("STR_FinishSpawnEntityWithoutSpawning", true));
            yield return new WaitForSeconds(5);
            _uiCombatManager.SetActionTemporarySpecialDescription(actionCoordinate, string.Empty);
            
            _uiCombatBoardView.RefreshView(false);
            _uiCombatManager.RefreshKindCombatManagers();
            
            _combatFsm.Unpause();
        }

        private void FinishSkipSalvoEffect(SkipSalvoEffectCombatState skipSalvoEffectCombatState)
        {
        }

        /// <summary>
        /// Pauses. Without a source action, the spawn is resolved at once. Otherwise the counter
        /// covers one attack animation plus one shake per die on the action, so 3 dice give 4
        /// callbacks, and ResolveSpawn runs after the last of them.
        /// </summary>
        private void FinishSpawnEntity(SpawnEntityEffectCombatState effectCombatState)
        {
            _combatFsm.Pause();
            if (effectCombatState.ActionCoordinate.KindId == KindID.None ||
                string.IsNullOrEmpty(effectCombatState.ActionCoordinate.CombatEntityId))
            {
                ResolveSpawn(effectCombatState);
                return;
            }

            _currentDiceIndex = 0;
            UI_DiceActivationSlotsManager diceActivationSlotsManager =
                GetDiceActivationSlotsManager(effectCombatState.ActionCoordinate);
            _sDiceHelperList.Clear();
            diceActivationSlotsManager.GetAllDiceControllers(_sDiceHelperList);
            
            ++_currentDiceIndex;
            _uiCombatManager.PlayClearAttackAnimation(effectCombatState.ActionCoordinate.KindId,
                                                      effectCombatState.ActionCoordinate.CombatEntityId,
                                                      (combatEntity) => 
                                                      {
                                                          OnPrepareSpawnEntityAnimationCompleted(effectCombatState);     
                                                      });
            for (int i = 0; i < _sDiceHelperList.Count; ++i)
            {
                ++_currentDiceIndex;
                _uiCombatManager.AnimateShakingAndGrowThanReset(_sDiceHelperList[i],
                                                                (go) => 
                                                                {
                                                                    OnPrepareSpawnEntityAnimationCompleted(effectCombatState);     
                                                                }, 2f);
            }
        }
        
        /// <summary>
        /// Plays the spawned entity's appearance with the FSM paused. The scenario flow's final
        /// callback resumes it.
        /// </summary>
        private void PlaySpawnAppearance(CombatEntityData combatEntityData)
        {
            _combatFsm.Pause();
            _combatAppearanceManager.Run(combatEntityData, OnPlaySpawnAppearanceCompleted);
        }
        
        private void OnPlaySpawnAppearanceCompleted()
        {            
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        /// <summary>
        /// Turns off the stunned look for the entity and refreshes the managers and the log.
        /// </summary>
        private void FinishStunnedEndEffectCombatState(StunnedEndActionEffectCombatState effectCombatState)
        {
            _uiCombatBoardView.StunnedMode(effectCombatState.ActionCoordinate.CombatEntityId, false);
            _uiCombatManager.RefreshKindCombatManagers();
            _uiCombatLog.ParseEffectMessage(_combatFsm.CombatData, effectCombatState.ActionCoordinate);
        }

        /// <summary>
        /// Runs in three stages: dice grow with their new values, the invalid dice are shown being
        /// removed, and the dice grow back, after which the FSM unpauses. Each stage sets
        /// _currentDiceIndex to its own callback count before starting.
        /// </summary>
        private void PrepareChangeDiceValuesCombatState(ChangeDiceValueActionCombatState changeDiceValueActionCombatState)
        {
            _combatFsm.Pause();
            _sActionCoordinate = changeDiceValueActionCombatState.ActionCoordinate;
            _sDiceCoordinateDiceValue = changeDiceValueActionCombatState.InvalidDiceCoordinateDiceValuePairs;
            _uiCombatManager.RefreshAllDiceValues(true);
            
            foreach (KeyValuePair<DiceCoordinate, int> kvPair in _sDiceCoordinateDiceValue)
            {
                UI_DiceController uiDiceController = _diceHelper.GetDiceControllerForDiceCoordinate(kvPair.Key);
                uiDiceController.SetValue(kvPair.Value, true);
            }

            _currentDiceIndex = _uiCombatManager.AnimateAllDiceGrow(OnDiceChangeValueAnimationCompleted, true, true);
            _uiCombatLog.ParseEffectMessage(_combatFsm.CombatData, _sActionCoordinate);
        }

        private void OnDiceChangeValueAnimationCompleted(GameObject animatedObject)
        {
            _currentDiceIndex--;
            if (_currentDiceIndex == 0)
            {
                // Max(count, 1) lets an empty map still reach the last stage. The counter becomes
                // 1 and the direct call with null brings it to 0.
                _currentDiceIndex = Mathf.Max(_sDiceCoordinateDiceValue.Count, 1);
                foreach (KeyValuePair<DiceCoordinate, int> kvPair in _sDiceCoordinateDiceValue)
                {
                    _uiCombatManager.DisplayDiceRemoveActionEffect(kvPair.Key, OnRemoveInvalidDiceAnimationsCompleted);
                }

                if (_sDiceCoordinateDiceValue.Count == 0)
                {
                    OnRemoveInvalidDiceAnimationsCompleted(null);
                }
            }
        }

        private void OnRemoveInvalidDiceAnimationsCompleted(GameObject animatedObject)
        {
            _currentDiceIndex--;
            if (_currentDiceIndex == 0)
            {
                _currentDiceIndex = _uiCombatManager.AnimateAllDiceGrow(OnDiceResetAnimationsCompleted, false, false);
            }
        }


        private void OnDiceResetAnimationsCompleted(GameObject animatedObject)
        {
            _currentDiceIndex--;
            if (_currentDiceIndex == 0)
            {
                _combatFsm.Unpause();
            }
        }
        
        /// <summary>
        /// Skips effects without an entity (unless the next state is the scenario flow), effects
        /// without an action, dice-change effects, stunned-end-finishing effects and HiveStunned
        /// actions. Moving into the scenario flow bypasses the entity and HiveStunned checks. The
        /// first matching effect type picks the handler.
        /// </summary>
        private void FinishEffect(EffectCombatState effectCombatState, BaseState nextState)
        {
            if (effectCombatState.ActionCoordinate.CombatEntityId == string.Empty &&
                !(nextState is ProcessScenarioFlowCombatState))
            {
                return;
            }

            if (effectCombatState.ActionCoordinate.ActionIndex < 0 ||
                            effectCombatState is ChangeDiceEffectCombatState)
            {
                return;
            }
            
            if (effectCombatState is StunnedEndFinishingActionEffectCombatState)
            {
                return;
            }

            if (!(nextState is ProcessScenarioFlowCombatState))
            {
                CombatEntityData combatEntityData = _combatFsm.CombatData
                        .KindDataForID(effectCombatState.ActionCoordinate.KindId)
                        .CombatEntityForId(effectCombatState.ActionCoordinate.CombatEntityId);
                if (combatEntityData != null)
                {
                    BaseAction baseAction = combatEntityData.Actions[effectCombatState.ActionCoordinate.ActionIndex];
                    if (baseAction.SetupType == ActionSetupType.HiveStunned)
                    {
                        return;
                    }
                }
            }
            
            if (effectCombatState is SpawnEntityEffectCombatState)
            {
                FinishSpawnEntity(effectCombatState as SpawnEntityEffectCombatState);
            }
            else if (effectCombatState is SkipSalvoEffectCombatState)
            {
                FinishSkipSalvoEffect(effectCombatState as SkipSalvoEffectCombatState);
            }
            else if (effectCombatState is RemoveSeduceActionCombatState)
            {
                FinishRemoveSeduceActionCombatState(effectCombatState as RemoveSeduceActionCombatState);
            }
            else if (effectCombatState is SeduceActionCombatState)
            {
                FinishAddSeduceActionCombatState(effectCombatState as SeduceActionCombatState);
            }
            else if (effectCombatState is DiceRemoveActionEffectCombatState && 
                     !(nextState is DiceRemoveConditionsCombatState))
            {
                Data.Action.ActionEffect.DiceRemoveActionEffect diceRemoveActionEffect = effectCombatState.ActionEffect as Data.Action.ActionEffect.DiceRemoveActionEffect;
                if (diceRemoveActionEffect.Conditions == null)
                {
                    FinishDiceRemoveActionEffectCombatState(effectCombatState);
                }
            }
            else if (effectCombatState is DiceRemoveConditionsCombatState && 
                     !(nextState is DiceRemoveActionEffectCombatState))
            {
                FinishDiceRemoveActionWithConditionEffectCombatState(effectCombatState);
            }
            else if (effectCombatState is ChangeDiceValueActionCombatState)
            {
                PrepareChangeDiceValuesCombatState(effectCombatState as ChangeDiceValueActionCombatState);
            }
            else if (effectCombatState is StunnedEndActionEffectCombatState)
            {
                FinishStunnedEndEffectCombatState(effectCombatState as StunnedEndActionEffectCombatState);
            }
            else if (effectCombatState is PoisonDamageActionEffectCombatState)
            {
                FinishAddPoisonDamageActionEffectCombatState(effectCombatState as PoisonDamageActionEffectCombatState);
            }
            else if (effectCombatState is BleedingEffectCombatState)
            {
                FinishAddBleedingEffectCombatState(
                    effectCombatState as BleedingEffectCombatState);
            }
            else
            {
                _uiCombatManager.RefreshStats();
            }
        }

        /// <summary>
        /// Command point, dice-modifier and chest controls appear only when the current kind is
        /// MankindData, and only for the controls the scenario config does not disable.
        /// </summary>
        private void PrepareChooseOperationInAssignDice()
        {
            _uiCombatManager.RefreshCommandPointsView();

            if (_combatFsm.CombatData.CurrentKindData() is MankindData)
            {
                if(!_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoCommandPoints))
                {
                    _uiDiceManagersView.ShowHideCommandPointElements(true, true);
                }
                
                if(!_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoDiceModificators))
                {
                    _uiDiceManagersView.ShowHideDiceModificators(true, true);
                }

                _uiCombatManager.ShowChestPool();
            }
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        /// <summary>
        /// Refreshes the managers, chest and board after a die is placed. OnInitiativeAnimationEnd
        /// resumes the FSM after the initiative update.
        /// </summary>
        private void FinishAssignSingleDice()
        {
            _uiCombatManager.RefreshCurrentKindCombatManager();
            _uiCombatManager.RefreshEnvironmentKindCombatManagers();
            _combatFsm.Pause();
            _uiCombatInitiative.OnAssignSingleDice(OnInitiativeAnimationEnd);
            _uiCombatManager.RefreshChestPool();
            _uiCombatBoardView.RefreshView(false);
        }

        private void FinishChooseOperationInAssignDice()
        {
        }

        /// <summary>
        /// A command point is spawned only when some potential points were generated.
        /// </summary>
        private void FinishGeneratePotentialCommandPoints(
            GeneratePotentialCommandPointsState generatePotentialCommandPointsState)
        {
            if (generatePotentialCommandPointsState.GeneratedPotentialCommandPoints > 0)
            {
                _commandPointSpawner.SpawnCommandPoint(generatePotentialCommandPointsState
                    .GeneratedPotentialCommandPoints);
            }
        }

        /// <summary>
        /// The cost is negated so the floating text shows a decrease. Only dice taken from the
        /// chest pool play the animation and pause the FSM.
        /// </summary>
        private void ResolveCommandPointsCountModified(BaseRequest baseRequest)
        {
            if (baseRequest is SingleAssignDiceRequest)
            {
                SingleAssignDiceRequest singleAssignDiceRequest = baseRequest as SingleAssignDiceRequest;
                if (singleAssignDiceRequest.Source.SlotType == DiceSlotType.ChestPool)
                {
                    StartCommandPoitsCountChangedAnimation(_uiChestDicePool.AvailableCPText.transform.position, -_combatFsm.CombatRules.AssignDiceFromChestCommandPointsCost());
                }
            }
        }
        
        private void StartCommandPoitsCountChangedAnimation(Vector3 position, int valueChange)
        {
            _combatFsm.Pause();
            _uiCombatManager.PlayValueChangedAnimation(valueChange, HBDFloatingTextID.CP, position, OnResolveCommandPointsCountModificationCompleted);
        }

        private void OnResolveCommandPointsCountModificationCompleted()
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// Picks the screen position and the negated ability cost from the state type. Unmatched
        /// states, and kinds other than MankindData, keep a value of 0. The animation, and its
        /// pause, starts in every case.
        /// </summary>
        private void ResolveCommandPointsCountModified(BaseState baseState)
        {
            Vector3 position = Vector3.zero;
            int valueChange = 0;
            if (baseState is AddDieToChestState)
            {
                position = _uiChestDicePool.AvailableCPText.transform.position;
                valueChange = -_combatFsm.CombatRules.AddDiceToChestCommandPointsCost();
            }
            else if (baseState is ExecuteActionByCommandPointsCombatState)
            {
                position = _uiCommandPointsView.CommandPointsValue.transform.position;
                MankindData mankindData = _combatFsm.CombatData.CurrentKindData() as MankindData;
                if (mankindData != null)
                {
                    CommandPointsAbilityData commandPointsAbilityData =
                        mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.ExecuteAction);
                    valueChange = -commandPointsAbilityData.ActivateCost;
                }
            }
            else if (baseState is RerollDiceByCommandPointsCombatState)
            {
                position = _uiCommandPointsView.CommandPointsValue.transform.position;
                MankindData mankindData = _combatFsm.CombatData.CurrentKindData() as MankindData;
                if (mankindData != null)
                {
                    CommandPointsAbilityData commandPointsAbilityData =
                        mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.Reroll);
                    valueChange = -commandPointsAbilityData.ActivateCost;
                }
            }
            else if (baseState is RevalueDiceByCommandPointsCombatState)
            {
                position = _uiCommandPointsView.CommandPointsValue.transform.position;
                MankindData mankindData = _combatFsm.CombatData.CurrentKindData() as MankindData;
                if (mankindData != null)
                {
                    RevalueDiceByCommandPointsCombatState revalueDiceByCommandPointsCombatState = baseState as RevalueDiceByCommandPointsCombatState;
                    CommandPointsAbilityData commandPointsAbilityData = null;
                    if (revalueDiceByCommandPointsCombatState.IsIncreaseValue)
                    {
                        commandPointsAbilityData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.IncreaseDiceValue);
                    }
                    else
                    {
                        commandPointsAbilityData = mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.DecreaseDiceValue);
                    }

                    valueChange = -commandPointsAbilityData.ActivateCost;
                }
            }
            else if (baseState is HealByCommandPointsCombatState)
            {
                position = _uiCommandPointsView.CommandPointsValue.transform.position;
                MankindData mankindData = _combatFsm.CombatData.CurrentKindData() as MankindData;
                if (mankindData != null)
                {
                    CommandPointsAbilityData commandPointsAbilityData =
                        mankindData.CommandPointsAbilityForType(CommandPointsAbilityType.Heal);
                    valueChange = -commandPointsAbilityData.ActivateCost;
                }
            }
            StartCommandPoitsCountChangedAnimation(position, valueChange);
        }
        
        /// <summary>
        /// Collects one entry per target whose StatTypesResult is not null. The result and the
        /// target are read at the same index. For example, results [true, null, false] give two
        /// animations. The FSM pauses only when at least one entry exists.
        /// </summary>
        private void ResolveStatsModifiersChanged(BaseState baseState)
        {
            _statsChangedParam.Clear();
            _currentAnimatedEntityIndex = 0;

            if (baseState is StatsEffectCombatState)
            {
                StatsEffectCombatState statsEffectCombatState = baseState as StatsEffectCombatState;
                BaseActionEffect baseActionEffect = statsEffectCombatState.ActionEffect;
                if (baseActionEffect is StatsActionEffect)
                {
                    StatsActionEffect statsActionEffect = baseActionEffect as StatsActionEffect;
                    List<InteractionCoordinate> targets = statsEffectCombatState.Targets;

                    for (int i = 0; i < targets.Count; i++)
                    {
                        if (statsEffectCombatState.StatTypesResult[i] == null)
                        {
                            continue;
                        }

                        _statsChangedParam.Add(new StatsChangedParam(targets[i].DestinationKindId,
                            targets[i].DestinationCombatId, statsActionEffect.ChangeStatsValue,
                            (bool) statsEffectCombatState.StatTypesResult[i])
                        );
                    }
                }
            }

            if (_statsChangedParam.Count > 0)
            {
                _combatFsm.Pause();
                ResolveStatsModification();
            }
        }

        private void ResolveStatsModification()
        {
            _uiCombatManager.PlayStatsChangedAnimation(_statsChangedParam[_currentAnimatedEntityIndex].DestKindId,
                _statsChangedParam[_currentAnimatedEntityIndex].CombatEntityId,
                _statsChangedParam[_currentAnimatedEntityIndex].IsAttack,
                _statsChangedParam[_currentAnimatedEntityIndex].ValueChange,
                OnResolveStatsModificationCompleted);
        }

        /// <summary>
        /// After the last stat animation, stats refresh and the scenario flow runs. Its callback
        /// resets the subphase to None and unpauses.
        /// </summary>
        private void OnResolveStatsModificationCompleted()
        {
            _currentAnimatedEntityIndex++;

            if (_currentAnimatedEntityIndex < _statsChangedParam.Count)
            {
                ResolveStatsModification();
            }
            else
            {
                _uiCombatManager.RefreshStats();
                _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowAfterStatsModification);
            }
        }

        private void ProcessScenarioFlowAfterStatsModification()
        {
            _combatFsm.CombatData.CombatSubphase = CombatSubphaseType.None;
            _combatFsm.Unpause();
        }
        
        /// <summary>
        /// Reads Heals[0] directly, so entering the heal resolver expects at least one heal. Heals
        /// then play one after another until the list ends.
        /// </summary>
        private void ResolveHeals()
        {
            _combatFsm.Pause();
            _currentHealIndex = 0;
            ResolveSingleHeal(_combatFsm.CombatData.Heals[_currentHealIndex]);
        }

        private void ResolveSingleHeal(Heal heal)
        {
            _uiCombatManager.PlayHealSequence(heal, OnResolveHealCompleted);
        }
        
        private void OnResolveHealCompleted()
        {
            _currentHealIndex++;
            if (_currentHealIndex < _combatFsm.CombatData.Heals.Count)
            {
                ResolveSingleHeal(_combatFsm.CombatData.Heals[_currentHealIndex]);
            }
            else
            {
                _combatFsm.Unpause();
            }
        }

        private void FinishUpkeep()
        {
            if (!_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative))
            {
                _uiCombatInitiative.OnFinishUpkeep();
            }
        }

        private void FinishKindSalvo()
        {
            _uiAttackTargetDetector.StopTracking();
        }

        private void PrepareSalvo()
        {
            SetKindUiVisibilityAllowance(true);
        }

        private void PrepareKindSalvo()
        {
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }
        
        private void FinishSalvo()
        {
            _uiCombatManager.SetStatsLayoutForActionPhase();
        }
        
        /// <summary>
        /// The salvo range is inclusive, so indexes 2 to 4 give three salvos. All attack sequences
        /// start together, and the last completion unpauses the FSM.
        /// </summary>
        private void PrepareFireSingleSalvo(FireSingleSalvoCombatState fireSingleSalvoCombatState)
        {
            _combatFsm.Pause();
            SetKindUiVisibilityAllowance(false);
            _uiCombatManager.HideKindCombatManager();
            
            _salvoCount = fireSingleSalvoCombatState.ToSalvoIndex - fireSingleSalvoCombatState.FromSalvoIndex + 1;
            for (var index = 0; index < _salvoCount; index++)
            {
                InteractionCoordinate interactionCoordinate =
                    _combatFsm.CombatData.Salvos[fireSingleSalvoCombatState.FromSalvoIndex + index];
                FireSingleSalvo(interactionCoordinate);
            }
        }
        
        private void FireSingleSalvo(InteractionCoordinate interactionCoordinate)
        {
            _uiCombatManager.PlayAttackSequence(interactionCoordinate, OnSalvoSequenceCompleted);
        }

        private void OnSalvoSequenceCompleted(UI_CombatEntity uiCombatEntity)
        {
            _salvoCount--;
            if (_salvoCount == 0)
            {
                _combatFsm.Unpause();
            }
        }
        
        /// <summary>
        /// Uses the same inclusive range. When a cleanup does not run, the completion handler is
        /// called directly, so the count still reaches zero and the kind UI returns.
        /// </summary>
        private void FinishFireSingleSalvo(FireSingleSalvoCombatState fireSingleSalvoCombatState)
        {
            _combatFsm.Pause();
            _salvoCount = fireSingleSalvoCombatState.ToSalvoIndex - fireSingleSalvoCombatState.FromSalvoIndex + 1;
            for (int index = 0, count = _salvoCount; index < count; index++)
            {
                InteractionCoordinate interactionCoordinate =
                    _combatFsm.CombatData.Salvos[fireSingleSalvoCombatState.FromSalvoIndex + index];
                var salvoAimResolved = _uiCombatManager.CleanUpSalvoAimSequence(interactionCoordinate, OnCleanUpSalvoAimSequenceCompleted);
                if (!salvoAimResolved)
                {
                    OnCleanUpSalvoAimSequenceCompleted();
                }
            }
        }

        private void SetKindUiVisibilityAllowance(bool isAllowed)
        {
            _isDisplayKindUiAllowed = isAllowed;
        }

        private void OnCleanUpSalvoAimSequenceCompleted()
        {
            _salvoCount--;
            if (_salvoCount == 0)
            {
                SetKindUiVisibilityAllowance(true);
                _uiCombatManager.ShowKindCombatManager();
                _combatFsm.Unpause();
            }
        }
        
        /// <summary>
        /// The scenario flow runs first and then starts the hit chain over CombatData.Hits.
        /// </summary>
        private void PrepareResolveHits()
        {
            _hitListToProcess = _combatFsm.CombatData.Hits;
            _scenarioFlowHandler.ProcessScenarioFlow(PrepareResolveHitsCore);
        }

        /// <summary>
        /// With an empty list, the FSM is neither paused nor unpaused here.
        /// </summary>
        private void PrepareResolveHitsCore()
        {
            if (_hitListToProcess.Count > 0)
            {
                _combatFsm.Pause();
                _currentHitIndex = 0;
                ResolveSingleHit(_hitListToProcess[_currentHitIndex]);
            }

        }

        private void ResolveSingleHit(Hit hit)
        {
            _uiCombatManager.PlayHitSequence(hit, OnResolveHitCompleted);
        }

        private void OnResolveHitCompleted()
        {
            _currentHitIndex++;
            if (_currentHitIndex < _hitListToProcess.Count)
            {
                ResolveSingleHit(_hitListToProcess[_currentHitIndex]);
            }
            else
            {
                _combatFsm.Unpause();
            }
        }

        private void FinishResolveDeaths()
        {
            _uiCombatBoardView.RefreshView(false);
            _uiCombatManager.RefreshKindCombatManagers();
            _uiCombatManager.RefreshStats();
            _uiCombatManager.RefreshCommandPointsView();
        }
        
        /// <summary>
        /// Marks every entity hit by stun on the board before redrawing it.
        /// </summary>
        private void FinishResolveStunned(StunnedResolverCombatState stunnedResolverCombatState)
        {
            for (int i = 0; i < stunnedResolverCombatState.StunnedList.Count; ++i)
            {
                Hit hit = stunnedResolverCombatState.StunnedList[i];
                _uiCombatBoardView.StunnedMode(hit.DestinationCoordinate.combatEntityId, true);
            }
            _uiCombatBoardView.RefreshView(false);
        }

        private void FinishResolveHits()
        {
            _uiCombatManager.RefreshKindCombatManagers();
            _uiCombatManager.RefreshStats();
        }
        
        private void FinishResolveHeals()
        {
            _uiCombatBoardView.RefreshView(false);
            _uiCombatManager.RefreshKindCombatManagers();
            _uiCombatManager.RefreshStats();
            _uiCombatManager.RefreshCommandPointsView();
        }

        /// <summary>
        /// A failed spawn shows the five-second text. A successful one redraws the board with the
        /// new entity and plays its appearance.
        /// </summary>
        private void ResolveSpawn(SpawnEntityEffectCombatState effectCombatState)
        {
            if (!effectCombatState.IsEntitySpawned)
            {
                StartCoroutine(AfterNotSpawnEntity(effectCombatState.ActionCoordinate));
                return;
            }
            
            _uiCombatBoardView.RefreshView(effectCombatState.IsEntitySpawned);
            PlaySpawnAppearance(effectCombatState.SpawnedCombatEntityData);
        }
        
        private void OnPrepareSpawnEntityAnimationCompleted(SpawnEntityEffectCombatState effectCombatState)
        {
            _currentDiceIndex--;
            if (_currentDiceIndex == 0)
            {
                ResolveSpawn(effectCombatState);
            }
        }

        private void PrepareRandomImpactEnvironmentAttackAnimation(KindID sourceKindId, string sourceCombatId)
        {
            _combatFsm.Pause();
            _uiCombatManager.PlayClearAttackAnimation(sourceKindId, sourceCombatId, onAttackAnimationCompleted);
        }

        private void onAttackAnimationCompleted(UI_CombatEntity uiCombatEntity)
        {
            _combatFsm.Unpause();
        }

        /// <summary>
        /// An attack animation is stopped only when the source coordinate is set.
        /// </summary>
        private void PrepareStopAttackAnimation(KindID sourceKindId, string sourceCombatId)
        {
            if (sourceKindId == KindID.None || sourceCombatId == string.Empty)
            {
                return;
            }
            _uiCombatManager.StopAttackAnimation(sourceKindId, sourceCombatId);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this returns when the destination kind is
        /// None, or when the destination ID is empty and the range is not All. An empty ID with the
        /// All range still plays.
        /// </summary>
        private void PrepareDamageEffect(DamageEffectCombatState damageEffectCombatState)
        {
            if (damageEffectCombatState.InteractionCoordinate.DestinationKindId == KindID.None ||
                damageEffectCombatState.InteractionCoordinate.DestinationCombatId == string.Empty &&
                damageEffectCombatState.DamageActionEffect().Range != ActionRangeType.All)
            {
                return;
            }
            
            _combatFsm.Pause();
            _uiCombatManager.PlayAttackSequence(damageEffectCombatState.InteractionCoordinate,
                OnDamageEffectCompleted, damageEffectCombatState.DamageActionEffect());
        }

        /// <summary>
        /// After the last removal the stats layout switches to the salvo phase and the FSM resumes.
        /// </summary>
        private void OnDisplayDiceRemoveActionEffectCompleted(GameObject animatedObject)
        {
            _currentDiceRemoveIndex++;
            if (_currentDiceRemoveIndex < _diceToRemoveCoordinates.Count)
            {
                _uiCombatManager.DisplayDiceRemoveActionEffect(_diceToRemoveCoordinates[_currentDiceRemoveIndex], OnDisplayDiceRemoveActionEffectCompleted);
            }
            else
            {
                _uiCombatManager.SetStatsLayoutForSalvoPhase();
                _combatFsm.Unpause();
            }
        }
        
        private void OnDamageEffectCompleted(UI_CombatEntity uiCombatEntity)
        {
            _combatFsm.Unpause();
        }

        private void FinishKindExecuteAction()
        {
            _uiCombatManager.RefreshCurrentKindCombatManager();
            _uiCombatBoardView.RefreshView(false);
        }

        private void ResolveEndTurn()
        {
        }

        /// <summary>
        /// Resets the executed action, so the first action of the new phase is not skipped by the
        /// same-coordinate check in SetActionToExecuteLayout.
        /// </summary>
        private void PrepareExecuteAction()
        {
            ResetCurrentExecutedAction();
            SetKindUiVisibilityAllowance(true);
        }

        /// <summary>
        /// Hides the kind UI, banner and initiative view. With NoLose set, the winner cinematic is
        /// skipped and the FSM is not paused.
        /// </summary>
        private void ResolveEndCombat()
        {
            SetKindUiVisibilityAllowance(false);
            _uiCombatManager.HideKindCombatManager();
            _uiPhaseInformer.Hide();
            _uiCombatInitiative.Hide();

            if (!_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoLose))
            {
                _combatFsm.Pause();
                _uiCombatManager.PlayWinnerCinematics(WinnerCinematicsFinished);
            }
        }

        /// <summary>
        /// A defeat first runs the scenario flow and shows the end screen afterwards. Any other
        /// outcome shows the end screen at once.
        /// </summary>
        private void WinnerCinematicsFinished()
        {
            if (_combatFsm.CombatData.CombatSubphase != CombatSubphaseType.Defeat)
            {
                _uiEndCombatView.Show(_combatFsm.CombatRules.IsCombatWin(_combatFsm.CombatData));
            }
            else
            {
                _scenarioFlowHandler.ProcessScenarioFlow(DisplayEndScreenForLooser);
            }
        }

        private void DisplayEndScreenForLooser()
        {
            _uiEndCombatView.Show(_combatFsm.CombatRules.IsCombatWin(_combatFsm.CombatData));
        }

        /// <summary>
        /// Continues through the scenario flow only on a win, under NoLose, or on a traitor win,
        /// the same test ChangeCombat uses before saving.
        /// </summary>
        private void ResolveEndGame()
        {
            if (_combatFsm.CombatRules.IsCombatWin(_combatFsm.CombatData) || 
                _campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoLose) || 
                _combatFsm.CombatRules.IsTraitorWin(_combatFsm.CombatData, _campaignManager))
            {
                _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
            }
        }

        /// <summary>
        /// The disappearance plays only when the appearance manager is enabled. Both paths end in
        /// ProcessChangeCombat.
        /// </summary>
        private void FinishEndCombat()
        {
            if (_combatAppearanceManager.enabled)
            {
                PlayCombatDisappearance();
            }
            else
            {
                ProcessChangeCombat();
            }      
        }

        private void PlayCombatDisappearance()
        {
            _proCamera2DTransitionsFx.OnTransitionExitEnded += ProcessChangeCombat;
            _proCamera2DTransitionsFx.TransitionExit();
        }

        /// <summary>
        /// Unpauses before the scene change coroutine starts.
        /// </summary>
        private void ProcessChangeCombat()
        {
            _combatFsm.Unpause();
            StartCoroutine(ChangeCombat());
        }

        private void PrepareBootyPhase()
        {
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        private void PrepareBootyResurrection()
        {
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        private void FinishBootyResurrection()
        {
            _uiCombatBoardView.RefreshView(false);
            _uiCombatManager.RefreshKindCombatManagers();
            
            SetKindUiVisibilityAllowance(true);
            _uiCombatManager.HideKindCombatManager();
        }

        /// <summary>
        /// Pauses, sizes the free pool to the booty dice, and shows the dice managers before
        /// assigning.
        /// </summary>
        private void FinishPreparingAssignBooty()
        {
            _combatFsm.Pause();
            _uiFreeDicePool.SetSlotsCount(_combatFsm.CombatData.FreeDicePoolData.Count);
            _uiDiceManagersView.AddListenerOnShowAnimationCompleted(OnShowFreeDicePoolForBootyAnimationCompleted);
            _uiDiceManagersView.ShowHideView(true);
        }

        /// <summary>
        /// The booty dice are taken from the current kind's combat manager. An empty pool skips
        /// assignment but still runs the completion path.
        /// </summary>
        private void OnShowFreeDicePoolForBootyAnimationCompleted()
        {
            _uiDiceManagersView.RemoveListenerOnShowAnimationCompleted(OnShowFreeDicePoolForBootyAnimationCompleted);

            if (_combatFsm.CombatData.FreeDicePoolData.Count != 0)
            {
                _uiFreeDicePool.OnPreparingDiceCompleted += OnAssignDiceToFreeDiceForBootyCompleted;
                _uiFreeDicePool.AssignDice(_combatFsm.CombatData.FreeDicePoolData, _uiCombatManager.RemoveAllDiceControllersFromCurrentKindCombatManager());
            }
            else
            {
                OnAssignDiceToFreeDiceForBootyCompleted();
            }
        }

        /// <summary>
        /// The unsubscribe is guarded by the same count test as the subscribe in
        /// OnShowFreeDicePoolForBootyAnimationCompleted.
        /// </summary>
        private void OnAssignDiceToFreeDiceForBootyCompleted()
        {
            if (_combatFsm.CombatData.FreeDicePoolData.Count != 0)
            {
                _uiFreeDicePool.OnPreparingDiceCompleted -= OnAssignDiceToFreeDiceForBootyCompleted;
            }

            _uiFreeDicePool.FreezeAllDiceControllers(false);
            _uiFreeDicePool.RefreshView(_combatFsm.CombatData.FreeDicePoolData);
            _uiCombatManager.RefreshCurrentKindCombatManager();
            _combatFsm.Unpause();
        }

        private void PrepareChooseOperationInAssignDiceBooty(
            ChooseOperationInAssignDiceBootyState chooseOperationInAssignDiceBootyState)
        {
        }

        private void FinishAddDieToChest(
            AddDieToChestState addDieToChestState)
        {
        }
        
        /// <summary>
        /// After half a second, the scenario is marked complete and saved on a win, under NoLose,
        /// or on a traitor win. After exiting combat, a finished campaign starts the next campaign
        /// and saves; otherwise the next scenario begins. Both paths then load "scn_game".
        /// </summary>
        private IEnumerator ChangeCombat()
        {
            yield return new WaitForSeconds(0.5f);

            if (_combatFsm.CombatRules.IsCombatWin(_combatFsm.CombatData) || _campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoLose) || _combatFsm.CombatRules.IsTraitorWin(_combatFsm.CombatData, _campaignManager))
            {
                _campaignManager.ScenarioCompleted();
                _gameSerializer.Save(_campaignManager, _combatFsm.CombatData);
            }

            _combatController.ExitCombat();
            CampaignData campaignData = _campaignManager.GetCurrentCampaignData();
            if (campaignData.IsCompleted())
            {
                _campaignManager.CampaignBegin(_campaignManager.GetNextCampaign().Id);
                _gameSerializer.Save(_campaignManager, _combatFsm.CombatData);
                SceneManager.LoadScene("scn_game");
            }
            else
            {
                _campaignManager.ScenarioBegin();
                SceneManager.LoadScene("scn_game");
            }
        }

        /// <summary>
        /// Each action of every entity of the kind enters the execute layout in block mode and gets
        /// the message. When no message is passed, the text is looked up once from the first
        /// entity's type and then reused for all later entities.
        /// </summary>
        private void PrepareRandomImpact(KindID kindId, string message = null)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            ActionCoordinate actionCoordinate = new ActionCoordinate();
            actionCoordinate.KindId = kindId;
            for (int kindDataIndex = 0; kindDataIndex < kindData.CombatEntities.Count; kindDataIndex++)
            {
                actionCoordinate.CombatEntityId = kindData.CombatEntities[kindDataIndex].ID;
                for (int actionIndex = 0; actionIndex < kindData.CombatEntities[kindDataIndex].Actions.Count; actionIndex++)
                {
                    actionCoordinate.ActionIndex = actionIndex;
                    SetActionToExecuteLayout(actionCoordinate, true);
                    if (string.IsNullOrEmpty(message))
                    {
                        message = _hbdLocaleManager.GetString("STR_PrepareRollingDice_" + kindData.CombatEntities[kindDataIndex].Type,
                            true);
                    }
                    _uiCombatManager.SetActionTemporarySpecialDescription(actionCoordinate, message);
                }
            }
        }

        /// <summary>
        /// A fulfilled offering needs no prompt. Otherwise the random-impact layout is used with
        /// the offering text.
        /// </summary>
        private void PrepareOffering(KindID kindId)
        {
            if (_combatFsm.CombatRules.IsOfferingFulfil(kindId, _combatFsm.CombatData))
            {
                return;
            }

            PrepareRandomImpact(kindId, _hbdLocaleManager.GetString("STR_PrepareRollingDice_Offering", true));
        }

        /// <summary>
        /// Clears the temporary text on every action of the kind's entities.
        /// </summary>
        private void FinishRandomImpact(KindID kindId)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            ActionCoordinate actionCoordinate = new ActionCoordinate();
            actionCoordinate.KindId = kindId;

            for (int kindDataIndex = 0; kindDataIndex < kindData.CombatEntities.Count; kindDataIndex++)
            {
                actionCoordinate.CombatEntityId = kindData.CombatEntities[kindDataIndex].ID;
                for (int actionIndex = 0; actionIndex < kindData.CombatEntities[kindDataIndex].Actions.Count; actionIndex++)
                {
                    actionCoordinate.ActionIndex = actionIndex;

                    _uiCombatManager.SetActionTemporarySpecialDescription(actionCoordinate, string.Empty);
                }
            }
        }

        private void FinishOffering(KindID kindId)
        {
            if (_combatFsm.CombatRules.IsOfferingFulfil(kindId, _combatFsm.CombatData))
            {
                return;
            }

            FinishRandomImpact(kindId);
        }        

        /// <summary>
        /// Returns when the same action is already set, which prevents a second pause. Otherwise it
        /// copies the coordinate. Block mode turns on click-to-continue unless the app params
        /// enable auto-activation and the campaign allows auto options. For example, with
        /// auto-activation on but not allowed, the FSM pauses.
        /// </summary>
        private void SetActionToExecuteLayout(ActionCoordinate actionCoordinate, bool isBlockMode)
        {
            if (_currentExecutedAction.KindId == actionCoordinate.KindId &&
                _currentExecutedAction.CombatEntityId == actionCoordinate.CombatEntityId &&
                _currentExecutedAction.ActionIndex == actionCoordinate.ActionIndex)
            {
                return;
            }
            
            _currentExecutedAction.KindId = actionCoordinate.KindId;
            _currentExecutedAction.CombatEntityId = actionCoordinate.CombatEntityId;
            _currentExecutedAction.ActionIndex = actionCoordinate.ActionIndex;
            _uiCombatManager.SetActionToExecuteLayout(_currentExecutedAction, true);
            if (isBlockMode)
            {
                _isClickToContinueMode = !(_applicationParamsData.AreActionsAutoActivate && _campaignManager.AreAutoOptionsAllowed);    
                if (_isClickToContinueMode)
                {
                    _combatFsm.Pause();
                }
            }
        }
        
        /// <summary>
        /// Skips a cleared coordinate, a missing entity and an index past the action list. It does
        /// not reset _currentExecutedAction, so the same action still counts as current afterwards.
        /// </summary>
        private void UnsetActionFromExecuteLayout()
        {
            if (_currentExecutedAction.KindId == KindID.None ||
                _currentExecutedAction.CombatEntityId == string.Empty ||
                _currentExecutedAction.ActionIndex < 0)
            {
                return;
            }

            CombatEntityData combatEntityData = _combatFsm.CombatData.CombatEntityForId(_currentExecutedAction.CombatEntityId);
            if (combatEntityData == null)
            {
                return;
            }

            if (_currentExecutedAction.ActionIndex >= combatEntityData.Actions.Count)
            {
                return;
            }

            _uiCombatManager.SetActionToExecuteLayout(_currentExecutedAction, false);
        }
        
        private void ResetCurrentExecutedAction()
        {
            _currentExecutedAction.KindId = KindID.None;
            _currentExecutedAction.CombatEntityId = string.Empty;
            _currentExecutedAction.ActionIndex = -1;
        }

        /// <summary>
        /// Checked every frame. A left click or Space ends click-to-continue mode and resumes the
        /// FSM.
        /// </summary>
        private void Update()
        {
            if (!_isClickToContinueMode)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                _isClickToContinueMode = false;
                _combatFsm.Unpause();
            }
        }

        /// <summary>
        /// One pending stat-change animation, stored by value in _statsChangedParam and played in
        /// list order by ResolveStatsModification.
        /// </summary>
        public struct StatsChangedParam
        {
            public int ValueChange;
            public KindID DestKindId;
            public string CombatEntityId;
            public bool IsAttack;
            
            
            public StatsChangedParam(KindID destinationKindId, string newCombatEntityId, int newChangevalue, bool newIsAttack)
            {
                ValueChange = newChangevalue;
                DestKindId = destinationKindId;
                CombatEntityId = newCombatEntityId;
                IsAttack = newIsAttack;
            }
        }
    }
}
