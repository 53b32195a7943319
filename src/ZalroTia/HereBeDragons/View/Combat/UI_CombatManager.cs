/*
 * Drives the presentation side of a combat screen. It turns state held in the injected combat
 * state machine's CombatData into refreshes of per-kind combat managers, dice pools and board
 * entity views, and it plays sounds, tweens, camera shakes and pooled effects for attacks, hits,
 * heals, dice removal, dice burns, splashes, modifier announcements and the winner cinematic. Most
 * methods look up a KindData, map it to its IKindCombatManager through GetProperKindCombatManager,
 * and delegate to that manager. Each asynchronous sequence keeps its completion callback in one
 * field, and some keep a counter of pending parts, so the callback fires once after every part
 * ends. Because each sequence kind has only one such slot, one sequence of a kind should finish
 * before the next of that kind starts.
 */
using Data.Combat;
using PathologicalGames;
using ZalroTia.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Data.Player;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Combat.Cinematics;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.Initiative;
using ZalroTia.HereBeDragons.View.Combat.SpecialEffects;
using ZalroTia.HereBeDragons.View.Entity;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat
{
    /// <summary>
    /// Unity component whose [Inject] fields are filled by Zenject, so its public methods depend on
    /// injection having run. Every lookup by kind, entity or coordinate reads the current
    /// CombatData from _combatFsm at call time rather than caching it.
    /// </summary>
    public class UI_CombatManager : MonoBehaviour
    {
        /// <summary>
        /// Source of CombatData and CombatRules. Almost every method here resolves KindData and
        /// CombatEntityData through it before touching a view.
        /// </summary>
        [Inject] private CombatFsm _combatFsm;
        [Inject] private HBDAudioManager _hbdAudioManager;
        [Inject] private UI_CombatBoardView _uiCombatBoardView;

        [Inject] private UI_CombatMessage _uiCombatMessage;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private UI_MankindCombatManager _uiMankindCombatManager;
        [Inject] private UI_MonsterkindCombatManager _uiMonsterkindCombatManager;
        [Inject] private UI_EnvironmentKindCombatManager _uiEnvironmentKindCombatManager;
        [Inject] private UI_EntityModifierTooltop _uiEntityModifierTooltop;

        [Inject] private CombatController _combatController;
        [Inject] private UI_DiceBurnFactory _diceBurnFactory;
        [Inject] private UI_CommandPointsView _uiCommandPointsView;
        [Inject] private UI_FreeDicePool _uiFreeDicePool;
        [Inject] private UI_ChestDicePool _uiChestDicePool;
        [Inject] private UI_PendingDicePool _uiPendingDicePool;
        [Inject] private UI_InitiativeView _uiCombatInitiative;
        [Inject] private HBDResourceManager _hbdResourceManager;
        [Inject] private UI_DiceModificators _uiDiceModificators;
        [Inject] private TweenAnimationsUtils _tweenAnimationsUtils;
        [Inject] private DiceHelper _diceHelper;
        [Inject] private UI_CharacterPanel _uiCharacterPanel;
        [Inject] private DiceRollingManager _diceRollingManager;
        [Inject] private CinematicsFinalAttack _cinematicsFinalAttack;
        [Inject] private UI_EntityModifierFactory _uiEntityModifierFactory;

        [Inject] private UI_UndoButton UIUndoButton;
        [Inject] private FogAtSeaManager _fogAtSeaManager;

        /// <summary>
        /// Image placed over the selecting ship and bobbed by a looping tween.
        /// ChangeCombatPointersVisibility enables and moves it when shown, and disables it when
        /// hidden.
        /// </summary>
        public UnityEngine.UI.Image CombatPointer;
        public GameObject SplashPrefab;
        public GameObject DamagesInfoTextPrefab;
        public Transform FloatingTextLayer;

        public Action OnDisplayAttackSymbolComplete;
        /// <summary>
        /// Raised by OnAnimateSplash after the pooled splash has been despawned. When it is null
        /// the splash ends with no notification.
        /// </summary>
        public Action OnDisplaySplashComplete;
        public Action OnDisplayHealthChangeComplete;

        /// <summary>
        /// Static scratch lists reused between calls instead of allocated each time, so every
        /// instance of this class shares their contents. s_targetsHelper is refilled by
        /// SetHelperTargets for attacks that hit all targets. s_uiNewInstanceModifierPanelsHelper
        /// holds the temporary modifier copies of the current effect announcement.
        /// </summary>
        private static List<UI_CombatEntity> s_targetsHelper = new List<UI_CombatEntity>();
        private static List<UI_BaseModifierPanel> s_uiModifierPanelsHelper = new List<UI_BaseModifierPanel>();
        private static List<UI_BaseModifierPanel> s_uiNewInstanceModifierPanelsHelper = new List<UI_BaseModifierPanel>();

        public float FlashingCombatEnityTime = 0.3f;
        /// <summary>
        /// Duration in seconds handed to UI_FloatingText.Animate for every floating value.
        /// </summary>
        private float FloatingTextAnimationTime = 0.4f;
        /// <summary>
        /// Length of the vertical offset the floating text travels.
        /// InitializeAndAnimateFloatingText negates it for negative values, so losses move down and
        /// gains or zeros move up.
        /// </summary>
        private float FloatingTextAnimationDistance = 1f;
        /// <summary>
        /// Seconds each announced modifier copy takes to fly to the character panel's effect icon.
        /// Its scale tween uses half of this, 0.5 s with the default.
        /// </summary>
        private float ChangingEffectStatusAnimationMoveTime = 1f;
        /// <summary>
        /// Seconds the effect icon and balloon text stay visible after the last modifier copy
        /// arrives, before they are hidden and the announcement callback runs.
        /// </summary>
        private float ChangingEffectStatusAnimationDisplayTime = 1f;

        /// <summary>
        /// Completion slot shared by both dice-remove flows. It receives the removed die's
        /// GameObject, or null when the slot held no die.
        /// </summary>
        private Action<GameObject> _onDisplayDiceRemoveActionEffectCompleted;

        /// <summary>
        /// Maps each spawned floating text to its own completion callback, so several floating
        /// texts can run at once and each resolves its own callback. OnAnimateFloatingTextChanged
        /// removes an entry when its animation ends.
        /// </summary>
        private Dictionary<Transform, Action> _currentCallbackForResolvedFloatingTextChange = new Dictionary<Transform, Action>();

        private IEnumerator _flashCoroutineForChooseTarget;

        /// <summary>
        /// The next three fields describe the one dice burn in progress. DisplayDiceBurn sets them
        /// and OnDiceBurnExplosionAnimationCompleted reads them.
        /// </summary>
        private GameObject _currentDiceBurnGO;
        private GameObject _currentExplosive;
        private UI_DiceController _currentDiceControllerBurn;
        private Action _onDiceBurnCompleted;

        /// <summary>
        /// Number of parts of the current heal sequence still running. The heal callback fires when
        /// it reaches zero.
        /// </summary>
        private int _animationsCount;
        private Action _onResolveHealSequence;

        /// <summary>
        /// Handle of the looping pointer tween. Hiding the pointer cancels the tween by this
        /// handle's id, so a hide needs an earlier show.
        /// </summary>
        private LTDescr _combatPointerAnimation;

        /// <summary>
        /// Resyncs the board, free and pending dice pools, initiative, chest pool, kind managers,
        /// command points and dice modificators from the current data. The undo button is then
        /// shown or hidden according to the controller, and it is re-enabled only once the free
        /// pool reports that dice preparation has finished.
        /// </summary>
        public void RefreshAllCombatViews()
        {
            _uiCombatBoardView.RefreshView(false);
            // Subscribes before Clear and RefreshView, so a preparation event raised during the
            // refresh still reaches the handler.
            _uiFreeDicePool.OnPreparingDiceCompleted += OnPreparingDiceCompleted;
            _uiFreeDicePool.Clear();
            _uiFreeDicePool.RefreshView();
            _uiPendingDicePool.RefreshView();
            _uiCombatInitiative.OnUndo();
            RefreshChestPool();
            RefreshKindCombatManagers();
            RefreshCommandPointsView();
            RefreshDiceModificatorsView();
            _uiFreeDicePool.EnableEndAssign(false);
            RefreshUndoButton(false);
        }

        /// <summary>
        /// One-shot handler. It detaches itself first, so a later RefreshAllCombatViews has to
        /// subscribe it again, and then enables the undo button.
        /// </summary>
        private void OnPreparingDiceCompleted()
        {
            _uiFreeDicePool.OnPreparingDiceCompleted -= OnPreparingDiceCompleted;
            EnableUndoButton(true);
        }

        /// <summary>
        /// Shows the captain of every mankind entry in the character panel. If several mankind
        /// entries exist, each refresh overwrites the last, so the last one in KindDatas stays
        /// shown.
        /// </summary>
        public void RefreshCaptain()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];

                if (kindData is MankindData)
                {
                    MankindData mankindData = kindData as MankindData;
                    _uiCharacterPanel.RefreshView(mankindData.CaptainData);
                }
            }
        }

        /// <summary>
        /// Gathers the dice controllers of every kind manager into one list. It then starts a 2 s
        /// grow tween on each die, or a 2 s reset of that grow when isGrowing is false. The
        /// returned count lets the caller know how many per-die completions to expect. With no dice
        /// it returns 0 and starts no tween.
        /// </summary>
        public int AnimateAllDiceGrow(Action<GameObject> onAnimationCompleted, bool isGrowing, bool willBeResetExternally)
        {
            List<UI_DiceController> uiDiceControllers = new List<UI_DiceController>();

            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                var diceControllers = uiKindCombatManager.GetAllDiceControllers();

                // Managers may return null or an empty list when they hold no dice. Both cases are
                // skipped.
                if (diceControllers != null && diceControllers.Count > 0)
                {
                    uiDiceControllers.AddRange(uiKindCombatManager.GetAllDiceControllers());
                }
            }

            for (int i = 0; i < uiDiceControllers.Count; i++)
            {
                if (isGrowing)
                {
                    _tweenAnimationsUtils.AnimateGrow(uiDiceControllers[i].gameObject, 2f, onAnimationCompleted, willBeResetExternally);
                }
                else
                {
                    _tweenAnimationsUtils.ResetGrowAnimation(uiDiceControllers[i].gameObject, 2f, onAnimationCompleted);
                }
            }

            return uiDiceControllers.Count;
        }

        /// <summary>
        /// Plays the long shake sound and a shake-grow-reset tween lasting animationTime, which is
        /// 2 s unless given.
        /// </summary>
        public void AnimateShakingAndGrowThanReset(UI_DiceController uiDiceController, Action<GameObject> onAnimationCompleted,
            float animationTime = 2f)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.DiceShakeLong);
            _tweenAnimationsUtils.AnimateShakingAndGrowThanReset(uiDiceController.gameObject, animationTime, onAnimationCompleted);
        }

        /// <summary>
        /// Plays the short shake sound and a 1 s shake-and-grow. willBeResetExternally is passed
        /// through, so the caller decides who undoes the grow.
        /// </summary>
        public void AnimateDiceShaking(UI_DiceController uiDiceController, Action<GameObject>
            onAnimationCompleted, bool willBeResetExternally)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.DiceShakeShort);
            _tweenAnimationsUtils.AnimateShakingAndGrow(uiDiceController.gameObject, onAnimationCompleted, 1f, willBeResetExternally);
        }

        /// <summary>
        /// Asks each kind manager to clear the dice icons on all of its activities.
        /// </summary>
        public void ClearDiceIconsAtAllActivities()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.ClearDiceIconsAtAllActivities();
            }
        }

        /// <summary>
        /// Refreshes only the manager of the kind whose turn CombatData reports as current.
        /// </summary>
        public void RefreshCurrentKindCombatManager()
        {
            KindData kindData = _combatFsm.CombatData.CurrentKindData();
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            uiKindCombatManager.RefreshView(kindData);
        }

        /// <summary>
        /// Turns off both stat animations for every entity of every kind. The last argument of
        /// AnimateStatValue selects attack when true and defence when false, so each entity gets
        /// two calls.
        /// </summary>
        public void StopAllStatsAnimations()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);

                for (int k = 0; k < kindData.CombatEntities.Count; k++)
                {
                    uiKindCombatManager.AnimateStatValue(false, kindData.CombatEntities[k].ID, true);
                    uiKindCombatManager.AnimateStatValue(false, kindData.CombatEntities[k].ID, false);
                }
            }
        }

        public void AnimateStatValue(bool isAnimating, KindID kindId, string entityId, bool isAttack)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            uiKindCombatManager.AnimateStatValue(isAnimating, entityId, isAttack);
        }

        public void RefreshAllDiceValues(bool isAnimated)
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.RefreshAllDiceValues(isAnimated);
            }
        }

        /// <summary>
        /// Refreshes the managers of environment kinds only. Mankind and monsterkind views are left
        /// as they are.
        /// </summary>
        public void RefreshEnvironmentKindCombatManagers()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];

                if (kindData is EnvironmentKindData)
                {
                    IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                    uiKindCombatManager.RefreshView(kindData);
                }
            }
        }

        /// <summary>
        /// Takes the dice controllers out of the current kind's manager and returns them to the
        /// caller, which then decides what happens to them.
        /// </summary>
        public List<UI_DiceController> RemoveAllDiceControllersFromCurrentKindCombatManager()
        {
            KindData kindData = _combatFsm.CombatData.CurrentKindData();
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            return uiKindCombatManager.RemoveAllDiceControllers(false);
        }

        /// <summary>
        /// Refreshes every kind manager from its own KindData, which RefreshAllCombatViews also
        /// relies on.
        /// </summary>
        public void RefreshKindCombatManagers()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.RefreshView(kindData);
            }
        }

        /// <summary>
        /// Switches every kind manager to the stats layout of the dice-assignment phase. The salvo
        /// and action variants below do the same for their phases.
        /// </summary>
        public void SetStatsLayoutAssignDicePhase()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.SetStatsLayoutAssignDicePhase();
            }
        }

        public void SetStatsLayoutForSalvoPhase()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.SetStatsLayoutForSalvoPhase();
            }
        }

        public void SetStatsLayoutForActionPhase()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.SetStatsLayoutForActionPhase();
            }
        }

        /// <summary>
        /// Shows each manager before refreshing it, so the view appears with the current data.
        /// </summary>
        public void ShowKindCombatManager()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.Show();
                uiKindCombatManager.RefreshView(kindData);
            }
        }

        /// <summary>
        /// Hides every kind manager and also the modifier tooltip, which is not owned by any of
        /// them.
        /// </summary>
        public void HideKindCombatManager()
        {
            for(int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(_combatFsm.CombatData.KindDatas[i]);
                uiKindCombatManager.Hide();
            }
            _uiEntityModifierTooltop.Hide(); 
        }

        public void RefreshStats()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                uiKindCombatManager.RefreshStats();
            }
        }

        /// <summary>
        /// Refreshes the command-points view from each mankind entry in KindDatas. Other kinds hold
        /// no command points here.
        /// </summary>
        public void RefreshCommandPointsView()
        {
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDatas[i];

                if (kindData is MankindData)
                {
                    MankindData mankindData = kindData as MankindData;
                    _uiCommandPointsView.RefreshView(mankindData);
                }
            }
        }

        public void RefreshDiceModificatorsView()
        {
            _uiDiceModificators.RefreshView(_combatFsm.CombatData);
        }

        /// <summary>
        /// Does nothing unless the current kind is mankind. It sizes the chest slots from the
        /// pool's Count(), fills them with the pool and the command points, freezes every die
        /// controller and shows the pool.
        /// </summary>
        public void PrepareChestPoolForBootyPhase()
        {
            KindData kindData = _combatFsm.CombatData.CurrentKindData();

            if (kindData is MankindData)
            {
                MankindData mankindData = kindData as MankindData;
                _uiChestDicePool.SetSlotsCount(mankindData.ChestDicePool.Count());
                _uiChestDicePool.RefreshView(mankindData.ChestDicePool, mankindData.CommandPoints);
                _uiChestDicePool.FreezeAllDiceControllers(true);
                _uiChestDicePool.Show();
            }
        }

        /// <summary>
        /// Shows the chest pool only when the current kind is mankind and its pool holds at least
        /// one die by DiceCount(). Otherwise the pool's visibility is left unchanged.
        /// </summary>
        public void ShowChestPool()
        {
            KindData kindData = _combatFsm.CombatData.CurrentKindData();

            if (kindData is MankindData)
            {
                MankindData mankindData = kindData as MankindData;

                if (mankindData.ChestDicePool.DiceCount() > 0)
                {
                    _uiChestDicePool.RefreshView(mankindData.ChestDicePool, mankindData.CommandPoints);
                    _uiChestDicePool.Show();
                }
            }
        }

        /// <summary>
        /// Refreshes the chest view for a mankind current kind. Unlike InitializeChestPool it does
        /// not change the slot count.
        /// </summary>
        public void RefreshChestPool()
        {
            KindData kindData = _combatFsm.CombatData.CurrentKindData();

            if (kindData is MankindData)
            {
                MankindData mankindData = kindData as MankindData;
                _uiChestDicePool.RefreshView(mankindData.ChestDicePool, mankindData.CommandPoints);
            }
        }

        /// <summary>
        /// Sets only the slot count from the mankind pool's Count(). The contents are drawn by a
        /// later RefreshChestPool or ShowChestPool.
        /// </summary>
        public void InitializeChestPool()
        {
            KindData kindData = _combatFsm.CombatData.CurrentKindData();

            if (kindData is MankindData)
            {
                MankindData mankindData = kindData as MankindData;
                _uiChestDicePool.SetSlotsCount(mankindData.ChestDicePool.Count());
            }
        }

        /// <summary>
        /// A coordinate that resolves to no container is skipped without error.
        /// </summary>
        public void SetActionToExecuteLayout(ActionCoordinate actionCoordinate, bool isExecuteMode)
        {
            ICombatActionContainerView uiCombatActionContainerView = GetActionContainerByActionCoordinate(actionCoordinate);

            if (uiCombatActionContainerView != null)
            {
                uiCombatActionContainerView.SetExecuteLayout(isExecuteMode);
            }
        }

        /// <summary>
        /// Applies the same temporary description to every action of the entity by walking
        /// ActionIndex from 0 upward. For example, an entity with three actions gets calls for
        /// indexes 0, 1 and 2.
        /// </summary>
        public void SetActionTemporarySpecialDescriptionForEntityActions(KindID kindId, string entityId, string description)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(entityId);
            ActionCoordinate actionCoordinate = new ActionCoordinate();
            actionCoordinate.KindId = kindId;
            actionCoordinate.CombatEntityId = entityId;

            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                actionCoordinate.ActionIndex = i;
                SetActionTemporarySpecialDescription(actionCoordinate, description);
            }
        }

        /// <summary>
        /// Unlike SetActionToExecuteLayout, this expects the coordinate to resolve to an existing
        /// container.
        /// </summary>
        public void SetActionTemporarySpecialDescription(ActionCoordinate actionCoordinate, string description)
        {
            ICombatActionContainerView uiCombatActionContainerView = GetActionContainerByActionCoordinate(actionCoordinate);
            uiCombatActionContainerView.SetTemporarySpecialDescription(description);
        }

        /// <summary>
        /// Reads CombatActionsParent from the concrete UI_KindCombatManager type. The as-cast
        /// yields null when the manager is not of that type.
        /// </summary>
        public Transform GetCombatActionsParent(KindID kindId)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            UI_KindCombatManager uiKindCombatManagerC = uiKindCombatManager as UI_KindCombatManager;
            return uiKindCombatManagerC.CombatActionsParent;
        }

        /// <summary>
        /// For each action of the entity, and each activity of that action, tells the action's
        /// container which condition and bonus indexes to highlight. The indexes come from the
        /// rolled diceValue, or from the rules when the activity is forced to activate.
        /// </summary>
        public void SetActiveConditionsAndBonusesForAction(KindID kindId, string entityId, int diceValue)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(entityId);
            // These starting lists are replaced in every activity iteration before they are used.
            List<int> fulfilledConditions = new List<int>();
            List<int> fulfilledBonuses = new List<int>();

            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                ICombatActionContainerView uiCombatActionContainerView = uiKindCombatManager.GetCombatActionContainerViewByActionIndex(entityId, i);
                CombatActionData combatActionData = combatEntityData.Actions[i] as CombatActionData;

                for (int k = 0; k < combatActionData.Activities.Count; k++)
                {
                    ZalroTia.HereBeDragons.Data.Action.Activity.BaseActivity baseActivity = combatActionData.Activities[k];

                    if (baseActivity.Activator.IsForcedToActivate)
                    {
                        ActionCoordinate actionCoordinate = new ActionCoordinate();
                        actionCoordinate.KindId = combatEntityData.KindOwner.KindID;
                        actionCoordinate.CombatEntityId = combatEntityData.ID;
                        // Finds the action's index by reference in the entity's list. It matches i
                        // unless the same action instance appears more than once, in which case
                        // the last occurrence is used.
                        actionCoordinate.ActionIndex = combatEntityData.Actions.FindLastIndex(x => x == combatActionData);
                        // The rules are given the coordinate and the combat data. The coordinate's
                        // ConditionIndex and BonusIndex are then read as the single condition and
                        // bonus to highlight.
                        _combatFsm.CombatRules.SetActionCoordinatesForForceActivation(actionCoordinate, _combatFsm.CombatData);
                        fulfilledConditions = new List<int> {actionCoordinate.ConditionIndex};
                        fulfilledBonuses = new List<int> {actionCoordinate.BonusIndex};
                    }
                    else
                    {
                        // With no forced activation, the activity itself reports which conditions
                        // and bonuses diceValue satisfies.
                        fulfilledConditions = baseActivity.GetFulfilledConditions(diceValue);
                        fulfilledBonuses = baseActivity.GetFulfilledBonuses(diceValue);
                    }

                    uiCombatActionContainerView.SetActiveConditionsAndBonuses(fulfilledConditions, fulfilledBonuses);
                }
            }
        }

        /// <summary>
        /// Resolves a coordinate to its container through kind, then kind manager, then entity and
        /// action index.
        /// </summary>
        private ICombatActionContainerView GetActionContainerByActionCoordinate(ActionCoordinate actionCoordinate)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(actionCoordinate.KindId);
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            return uiKindCombatManager.GetCombatActionContainerViewByActionIndex(actionCoordinate.CombatEntityId,
                actionCoordinate.ActionIndex);
        }

        /// <summary>
        /// Returns null for any slot type other than Action. For action slots the details are read
        /// as ActionDiceCoordinateDetails, and the die is taken from the slot found by the kind's
        /// manager.
        /// </summary>
        public UI_DiceController GetCombatActionDiceController(DiceCoordinate diceCoordinate)
        {
            if (diceCoordinate.SlotType != DiceSlotType.Action)
            {
                return null;
            }

            ActionDiceCoordinateDetails actionDiceCoordinateDetails 
                = diceCoordinate.DiceCoordinateDetails as ActionDiceCoordinateDetails;

            KindData kindData = _combatFsm.CombatData.KindDataForID(actionDiceCoordinateDetails.KindId);
            IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
            UI_DiceSlot uiDiceSlot = uiKindCombatManager.GetDiceSlot(diceCoordinate);
            return uiDiceSlot.GetDiceController();
        }

        public IKindCombatManager GetKindCombatManagerForKindId(KindID kindId)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
            return GetProperKindCombatManager(kindData);
        }

        /// <summary>
        /// Maps the runtime type of the kind data to its injected manager. Any other KindData
        /// subtype, or null, yields null.
        /// </summary>
        public IKindCombatManager GetProperKindCombatManager(KindData kindData)
        {
            if (kindData is MankindData)
            {
                return _uiMankindCombatManager;
            }

            if (kindData is MonsterKindData)
            {
                return _uiMonsterkindCombatManager;
            }

            if (kindData is EnvironmentKindData ) 
            {
                return _uiEnvironmentKindCombatManager;
            }

            return null;
        }

        /// <summary>
        /// Blinks the given renderers in an endless loop, off for FlashingTimeOff and then on for
        /// FlashingTimeOn. It ends only when the coroutine is stopped, so the renderers stay in
        /// whichever state the loop was in at that moment.
        /// </summary>
        IEnumerator FlashCoroutine(List<Renderer> flashingObjects)
        {
            while (true)
            {
                for (int i = 0; i < flashingObjects.Count; i++)
                {
                    flashingObjects[i].enabled = false;
                }

                yield return new WaitForSeconds(_tweenAnimationsUtils.FlashingTimeOff);

                for (int i = 0; i < flashingObjects.Count; i++)
                {
                    flashingObjects[i].enabled = true;
                }

                yield return new WaitForSeconds(_tweenAnimationsUtils.FlashingTimeOn);
            }
        }

        /// <summary>
        /// Goes from kind and entity id to entity data, then to the board view by that data's ID,
        /// the same lookup the attack methods below use.
        /// </summary>
        public void StopAttackAnimation(KindID sourceKindId, string sourceCombatId)
        {
            KindData sourceKindData = _combatFsm.CombatData.KindDataForID(sourceKindId);
            CombatEntityData sourceCombatEntityData = sourceKindData.CombatEntityForId(sourceCombatId);
            UI_CombatEntity uiCombatEntity = _uiCombatBoardView.CombatEntityView(sourceCombatEntityData.ID);
            uiCombatEntity.StopAttackAnimation();
        }

        /// <summary>
        /// Plays the source's generic attack sound and its normal attack sequence. The completion
        /// callback is optional.
        /// </summary>
        public void PlayClearAttackAnimation(KindID sourceKindId, string sourceCombatId, Action<UI_CombatEntity> onAttackSequenceCompleted = null)
        {
            KindData sourceKindData = _combatFsm.CombatData.KindDataForID(sourceKindId);
            CombatEntityData sourceCombatEntityData = sourceKindData.CombatEntityForId(sourceCombatId);
            UI_CombatEntity uiCombatEntity = _uiCombatBoardView.CombatEntityView(sourceCombatEntityData.ID);
            _hbdAudioManager.PlaySound(sourceCombatEntityData.Type, SoundType.Attack);
            uiCombatEntity.PlayNormalAttackSequence(onAttackSequenceCompleted);
        }

        /// <summary>
        /// Plays the source's aim sound and returns the view's own result for starting the aim
        /// sequence.
        /// </summary>
        public bool PlaySalvoAimSequence(InteractionCoordinate interactionCoordinate,
            Action newOnSalvoAimSequenceCompleted)
        {
            KindData sourceKindData = _combatFsm.CombatData.KindDataForID(interactionCoordinate.SourceKindId);
            CombatEntityData sourceCombatEntityData = sourceKindData.CombatEntityForId(interactionCoordinate.SourceCombatId);
            UI_CombatEntity uiSourceCombatEntity = _uiCombatBoardView.CombatEntityView(sourceCombatEntityData.ID);
            _hbdAudioManager.PlaySound(sourceCombatEntityData.Type, SoundType.Aim);
            return uiSourceCombatEntity.PlaySalvoAimSequence(newOnSalvoAimSequenceCompleted);
        }

        /// <summary>
        /// Uses the same aim sound as PlaySalvoAimSequence and returns the view's result for the
        /// clean-up.
        /// </summary>
        public bool CleanUpSalvoAimSequence(InteractionCoordinate interactionCoordinate,
            Action newOnCleanUpSalvoAimSequenceCompleted)
        {
            KindData sourceKindData = _combatFsm.CombatData.KindDataForID(interactionCoordinate.SourceKindId);
            CombatEntityData sourceCombatEntityData = sourceKindData.CombatEntityForId(interactionCoordinate.SourceCombatId);
            UI_CombatEntity uiSourceCombatEntity = _uiCombatBoardView.CombatEntityView(sourceCombatEntityData.ID);
            _hbdAudioManager.PlaySound(sourceCombatEntityData.Type, SoundType.Aim);
            return uiSourceCombatEntity.CleanUpSalvoAimSequence(newOnCleanUpSalvoAimSequenceCompleted);
        }

        /// <summary>
        /// Chooses the attack animation from the optional effect. A damage effect selects a
        /// specific sequence and its matching sound. A missing effect, another effect type, or a
        /// damage type with no branch falls back to the source's salvo attack type for both sound
        /// and animation.
        /// </summary>
        public void PlayAttackSequence(InteractionCoordinate interactionCoordinate,
            Action<UI_CombatEntity> onAttackSequenceCompleted, BaseActionEffect actionEffect = null)
        {
            KindData sourceKindData = _combatFsm.CombatData.KindDataForID(interactionCoordinate.SourceKindId);
            CombatEntityData sourceCombatEntityData = sourceKindData.CombatEntityForId(interactionCoordinate.SourceCombatId);
            UI_CombatEntity uiSourceCombatEntity = _uiCombatBoardView.CombatEntityView(sourceCombatEntityData.ID);
            KindData destinationKindData = _combatFsm.CombatData.KindDataForID(interactionCoordinate.DestinationKindId);
            UI_CombatEntity uiDestinationCombatEntity = null;

            // An empty destination id leaves the destination view null, so the chosen sequence
            // receives no target.
            if (interactionCoordinate.DestinationCombatId != String.Empty)
            {
                CombatEntityData destinationCombatEntityData = destinationKindData.CombatEntityForId(interactionCoordinate.DestinationCombatId);
                uiDestinationCombatEntity = _uiCombatBoardView.CombatEntityView(destinationCombatEntityData.ID);
            }

            // The camera shake singleton may be absent, so the shake is skipped rather than called
            // on null. Preset 0 is used for attacks, 1 for hits and 2 for dice burns.
            if (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance != null)
            {
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakePresets[0]);
            }

            bool isSpecialAction = false;
            bool shouldPlaySoundOutside = true;

            if (actionEffect != null && actionEffect is DamageActionEffect)
            {
                DamageActionEffect damageActionEffect = actionEffect as DamageActionEffect;

                // An all-range effect collects every entity of the destination kind and uses the
                // first one as the single target. For example, Melee with range All still plays a
                // single melee sequence against that first entity.
                if (damageActionEffect.Range == ActionRangeType.All)
                {
                    SetHelperTargets(destinationKindData);
                    uiDestinationCombatEntity = s_targetsHelper[0];
                }

                // Only Sniper and Normal have a many-target animation. They receive the whole
                // target list.
                if (damageActionEffect.Range == ActionRangeType.All &&
                    (damageActionEffect.ActionEffectType == DamageActionEffectType.Sniper ||
                     damageActionEffect.ActionEffectType == DamageActionEffectType.Normal))
                {
                    isSpecialAction = true;
                    uiSourceCombatEntity.PlayAttackManySequence(s_targetsHelper, damageActionEffect.ActionEffectType, onAttackSequenceCompleted);
                }
                else if (damageActionEffect.ActionEffectType == DamageActionEffectType.Sniper)
                {
                    isSpecialAction = true;
                    uiSourceCombatEntity.PlaySniperSequence(uiDestinationCombatEntity, onAttackSequenceCompleted);
                }
                else if (damageActionEffect.ActionEffectType == DamageActionEffectType.Melee)
                {
                    isSpecialAction = true;
                    uiSourceCombatEntity.PlayMeleeAttackSequence(uiDestinationCombatEntity, onAttackSequenceCompleted);
                }
                else if (damageActionEffect.ActionEffectType == DamageActionEffectType.Charge)
                {
                    isSpecialAction = true;
                    uiSourceCombatEntity.PlayChargeAttackSequence(uiDestinationCombatEntity, onAttackSequenceCompleted);
                }
                else if (damageActionEffect.ActionEffectType == DamageActionEffectType.Spawn)
                {
                    isSpecialAction = true;
                    // The spawn sequence plays its own sound, so the shared sound call below is
                    // skipped for it.
                    shouldPlaySoundOutside = false;
                    uiSourceCombatEntity.PlaySpawnAttackSequence(uiDestinationCombatEntity, onAttackSequenceCompleted);
                }
                else if (damageActionEffect.ActionEffectType == DamageActionEffectType.Normal)
                {
                    isSpecialAction = true;
                    uiSourceCombatEntity.PlayNormalAttackSequence(onAttackSequenceCompleted);
                }
                else if (damageActionEffect.ActionEffectType == DamageActionEffectType.Scare)
                {
                    isSpecialAction = true;
                    uiSourceCombatEntity.PlayScareSequence(uiDestinationCombatEntity, onAttackSequenceCompleted);
                }

                if (isSpecialAction && shouldPlaySoundOutside)
                {
                    _hbdAudioManager.PlaySound(sourceCombatEntityData.Type, MapDamageActionTypeToSoundType(damageActionEffect.ActionEffectType));
                }
            }

            // Also reached when the effect is not a damage effect or is null.
            if (!isSpecialAction)
            {
                _hbdAudioManager.PlaySound(sourceCombatEntityData.Type, MapDamageActionTypeToSoundType(sourceCombatEntityData.SalvoAttackType));
                uiSourceCombatEntity.PlaySalvoAttackSequence(sourceCombatEntityData.SalvoAttackType, uiDestinationCombatEntity, onAttackSequenceCompleted);
            }
        }

        /// <summary>
        /// Normal and any unlisted damage type both map to the generic attack sound.
        /// </summary>
        private SoundType MapDamageActionTypeToSoundType(DamageActionEffectType damageActionEffectType)
        {
            switch (damageActionEffectType)
            {
                case DamageActionEffectType.Sniper:
                    return SoundType.Sniper;
                case DamageActionEffectType.Melee:
                    return SoundType.Melee;
                case DamageActionEffectType.Charge:
                    return SoundType.Charge;
                case DamageActionEffectType.Spawn:
                    return SoundType.Spawn;
                case DamageActionEffectType.Normal:
                    return SoundType.Attack;
                case DamageActionEffectType.Scare:
                    return SoundType.Scare;

                default:
                    return SoundType.Attack;
            }
        }

        /// <summary>
        /// If the slot is empty, the completion is invoked at once with null. Otherwise the slot is
        /// cleared, then the die shakes, is thrown out of the scene, is destroyed, and after one
        /// more second the completion receives its GameObject.
        /// </summary>
        private void DisplayDiceRemove(UI_DiceSlot uiDiceSlot)
        {
            UI_DiceController uiDiceController = uiDiceSlot.GetDiceController();

            if (uiDiceController == null)
            {
                _onDisplayDiceRemoveActionEffectCompleted.Invoke(null);
                return;
            }

            uiDiceSlot.PlaceDice(null);
            AnimateDiceShaking(uiDiceController, OnDiceRemoveShakeAnimationWithThrowCompleted, false);
        }

        /// <summary>
        /// Waits one second before the removal starts, used for stats slots.
        /// </summary>
        private IEnumerator DisplayingDiceRemove(UI_DiceSlot uiDiceSlot)
        {
            yield return new WaitForSeconds(1);
            DisplayDiceRemove(uiDiceSlot);
        }

        /// <summary>
        /// The completion is stored before any work, because every path ends by invoking that
        /// field. For stats slots the extended stats of the owning kind are made visible first and
        /// the removal starts one second later. Other slot types start the removal at once.
        /// </summary>
        public void DisplayDiceRemoveActionEffect(DiceCoordinate diceCoordinate, Action<GameObject> onDisplayDiceRemoveActionEffectCompleted)
        {
            _onDisplayDiceRemoveActionEffectCompleted = onDisplayDiceRemoveActionEffectCompleted;
            UI_DiceSlot uiDiceSlot = _diceHelper.GetDiceSlotForDiceCoordinate(diceCoordinate);

            if (diceCoordinate.SlotType == DiceSlotType.Stats)
            {
                if (diceCoordinate.DiceCoordinateDetails is global::Data.Combat.CombatEntityDiceCoordinateDetails)
                {
                    global::Data.Combat.CombatEntityDiceCoordinateDetails details = diceCoordinate.DiceCoordinateDetails as global::Data.Combat.CombatEntityDiceCoordinateDetails;
                    IKindCombatManager kindCombatManager = GetKindCombatManagerForKindId(details.KindId);
                    kindCombatManager.ChangeExtendedStatsVisibility(true);
                }

                StartCoroutine(DisplayingDiceRemove(uiDiceSlot));
                return;
            }

            DisplayDiceRemove(uiDiceSlot);
        }

        /// <summary>
        /// Like DisplayDiceRemoveActionEffect, but the die is thrown toward the entity named by
        /// actionCoordinate instead of off screen. There is no empty-slot branch, so the slot must
        /// hold a die.
        /// </summary>
        public void DisplayDiceRemoveWithConditionActionEffect(ActionCoordinate actionCoordinate, DiceCoordinate diceCoordinate, Action<GameObject> onDisplayDiceRemoveActionEffectCompleted)
        {
            UI_DiceSlot uiDiceSlot = _diceHelper.GetDiceSlotForDiceCoordinate(diceCoordinate);
            _onDisplayDiceRemoveActionEffectCompleted = onDisplayDiceRemoveActionEffectCompleted;
            UI_DiceController uiDiceController = uiDiceSlot.GetDiceController();
            uiDiceSlot.PlaceDice(null);

            // Stored in a field because the shake completion only receives the animated
            // GameObject, not the target.
            _combatEntityForDiceRemoveWithCondition
                 = _uiCombatBoardView.CombatEntityView(actionCoordinate.CombatEntityId);


            AnimateDiceShaking(uiDiceController, OnDiceRemoveShakeAnimationCompleted, false);
        }

        /// <summary>
        /// After the shake, throws the die out of the scene and then runs the shared
        /// destroy-and-wait step.
        /// </summary>
        private void OnDiceRemoveShakeAnimationWithThrowCompleted(GameObject animatedObject)
        {
            _tweenAnimationsUtils.ThrowObjectOutOfTheScene(animatedObject, (GameObject go) =>
            {
                StartCoroutine(OnDiceRemoveAnimationCompleted(animatedObject));
            });
        }

        private UI_CombatEntity _combatEntityForDiceRemoveWithCondition;
        /// <summary>
        /// After the shake, throws the die to the stored entity's position and then runs the shared
        /// destroy-and-wait step.
        /// </summary>
        private void OnDiceRemoveShakeAnimationCompleted(GameObject animatedObject)
        {

            _tweenAnimationsUtils.ThrowToDestination(animatedObject, _combatEntityForDiceRemoveWithCondition.transform.position, (GameObject go) =>
            {
                StartCoroutine(OnDiceRemoveAnimationCompleted(animatedObject));
            });
        }

        /// <summary>
        /// Passes the die to DiceRollingManager.DestroyDice, waits one second, then reports the
        /// same GameObject reference to the stored completion.
        /// </summary>
        private IEnumerator OnDiceRemoveAnimationCompleted(GameObject animatedObject)
        {
            _diceRollingManager.DestroyDice(animatedObject);
            yield return new WaitForSeconds(1);
            _onDisplayDiceRemoveActionEffectCompleted.Invoke(animatedObject);
        }

        /// <summary>
        /// Chooses the attack or defence container position of the entity's stats, and the matching
        /// floating-text style, from isAttack.
        /// </summary>
        public void PlayStatsChangedAnimation(KindID destKindId, string destEntityId, bool isAttack, int floatingTextValue, Action onAnimationEnded)
        {
            KindData destKindData = _combatFsm.CombatData.KindDataForID(destKindId);
            IKindCombatManager uiDestKindCombatManager = GetProperKindCombatManager(destKindData);
            UI_CombatEntityStats combatEntityStats = uiDestKindCombatManager.GetCombatEntityStats(destEntityId);
            Vector3 position = isAttack ? combatEntityStats.AttackContainerPosition : combatEntityStats.DefenceContainerPosition;
            PlayValueChangedAnimation(floatingTextValue, isAttack ? HBDFloatingTextID.Attack : HBDFloatingTextID.Defence, position, onAnimationEnded);
        }

        /// <summary>
        /// Clamps the heal so health does not pass its maximum. For example, current 7, maximum 10
        /// and heal 5 give an actual heal of 3. The floating text always counts as one pending
        /// part. A positive heal adds the entity's heal animation as a second part, and the
        /// callback fires after both end.
        /// </summary>
        public void PlayHealSequence(Heal heal, Action onResolveHealSequence)
        {
            KindData destinationKindData = _combatFsm.CombatData.KindDataForID(heal.InteractionCoordinate.DestinationKindId);
            CombatEntityData destinationCombatEntityData = destinationKindData.CombatEntityForId(heal.InteractionCoordinate.DestinationCombatId);
            UI_CombatEntity uiDestinationCombatEntity = _uiCombatBoardView.CombatEntityView(destinationCombatEntityData.ID);
            int actualHealValue = heal.HealValue;

            if (destinationCombatEntityData.Health.CurrentHealth + heal.HealValue > destinationCombatEntityData.Health.MaximalHealth)
            {
                actualHealValue = destinationCombatEntityData.Health.MaximalHealth - destinationCombatEntityData.Health.CurrentHealth;
            }

            _onResolveHealSequence = onResolveHealSequence;
            _animationsCount = 1;

            if (actualHealValue > 0)
            {
                _animationsCount++;
                _hbdAudioManager.PlaySound(destinationCombatEntityData.Type, SoundType.Heal);
                uiDestinationCombatEntity.PlayHealSequence(OnPartResolveHealSequence);

                if (destinationKindData is MankindData)
                {
                    _hbdAudioManager.PlaySound(SoundAssetID.Heal);
                }
            }
            else if (actualHealValue == 0)
            {
                _hbdAudioManager.PlaySound(destinationKindData is MankindData ? SoundAssetID.DefenceSuccessful : SoundAssetID.DefenceFailed);
            }

            // The floating text is shown even for a zero heal, in which case it reads "0".
            AnimateFloatingText(actualHealValue, HBDFloatingTextID.HP, uiDestinationCombatEntity.transform.position, uiDestinationCombatEntity.transform.rotation, OnPartResolveHealSequence);
        }

        /// <summary>
        /// Floating text with no rotation at a given position. Used for stat changes and by
        /// external callers.
        /// </summary>
        public void PlayValueChangedAnimation(int floatingTextValue, HBDFloatingTextID floatingTextID, Vector3 position, Action onAnimationEnded)
        {
            AnimateFloatingText(floatingTextValue, floatingTextID, position, Quaternion.identity, onAnimationEnded);
        }

        /// <summary>
        /// Clamps the text's anchored position inside this component's rect, 10 units from the
        /// left, right and bottom edges and 50 from the top, measured to the text's centre. For
        /// example, a 1000×600 rect and a 200×100 text keep x within 110 to 890 and y within 60 to
        /// 500. Local z is then reset to 0.
        /// </summary>
        public void PositinateInitialFloatingTextPosition(Vector3 position, Transform infoText)
        {
            RectTransform mainWindow = this.transform as RectTransform;
            RectTransform floatingText = infoText as RectTransform;

            float widthDif = mainWindow.rect.width - floatingText.sizeDelta.x/2f - 10;
            float widthDef = floatingText.sizeDelta.x/2f + 10;

            float heightDef = floatingText.sizeDelta.y/2f + 10;
            float heightDif = mainWindow.rect.height - floatingText.sizeDelta.y/2f - 50;

            float posX = floatingText.anchoredPosition.x;
            float posY = floatingText.anchoredPosition.y;

            if(floatingText.anchoredPosition.x > widthDif)
            {
                posX = widthDif;
            }
            else if (floatingText.anchoredPosition.x < widthDef)
            {
                posX = widthDef;
            }

            if(floatingText.anchoredPosition.y > heightDif)
            {
                posY = heightDif;
            }
            else if (floatingText.anchoredPosition.y < heightDef)
            {
                posY = heightDef;
            }

            floatingText.anchoredPosition = new Vector2(posX, posY);
            infoText.localPosition = new Vector3(infoText.localPosition.x, infoText.localPosition.y, 0);
        }

        /// <summary>
        /// Plays a sound for the defence, attack and CP styles only, so HP text is silent here. It
        /// spawns a text from the "GUI" pool under FloatingTextLayer, records the callback under
        /// that instance, clamps it on screen and starts its animation.
        /// </summary>
        private void AnimateFloatingText(int floatingTextValue, HBDFloatingTextID floatingTextID, Vector3 position, 
            Quaternion rotation, Action onAnimationEnded)
        {
            switch (floatingTextID)
            {
                case HBDFloatingTextID.Defence:
                    _hbdAudioManager.PlaySound(SoundAssetID.DefenceFloatingText);
                    break;
                case HBDFloatingTextID.Attack:
                    _hbdAudioManager.PlaySound(SoundAssetID.AttackFloatingText);
                    break;
                case HBDFloatingTextID.CP:
                    _hbdAudioManager.PlaySound(SoundAssetID.CpFloatingText);
                    break;
            }

            Transform instanceLabelFloatingText = PoolManager.Pools["GUI"].Spawn(DamagesInfoTextPrefab.transform, position, rotation, FloatingTextLayer);
            // Spawn already takes the position. Setting it again makes the world position explicit
            // after parenting.
            instanceLabelFloatingText.position = position;

            _currentCallbackForResolvedFloatingTextChange[instanceLabelFloatingText] = onAnimationEnded;

            PositinateInitialFloatingTextPosition(position, instanceLabelFloatingText);
            InitializeAndAnimateFloatingText(instanceLabelFloatingText, floatingTextValue, floatingTextID);
        }

        /// <summary>
        /// The value's sign picks direction, colour and text. For example, -3 moves down in the
        /// decrease colour as "-3", 0 moves up in the half colour as "0", and 4 moves up in the
        /// increase colour as "+4".
        /// </summary>
        private void InitializeAndAnimateFloatingText(Transform infoText, int floatingTextValue, HBDFloatingTextID floatingTextID)
        {
            UI_FloatingText uiFloatingText = infoText.GetComponent<UI_FloatingText>();
            Color resultTextColor = Color.white;
            string resultText = string.Empty;
            Vector3 animationDistance = new Vector3();

            if (floatingTextValue < 0)
            {
                animationDistance = new Vector3(0, -FloatingTextAnimationDistance, 0);
                resultTextColor = _hbdResourceManager.GetColor(HBDColorID.Decrease);
                resultText = floatingTextValue.ToString();
            }
            else if (floatingTextValue == 0)
            {
                animationDistance = new Vector3(0, FloatingTextAnimationDistance, 0);
                resultTextColor = _hbdResourceManager.GetColor(HBDColorID.Half);
                resultText = floatingTextValue.ToString();
            }
            else
            {
                animationDistance = new Vector3(0, FloatingTextAnimationDistance, 0);
                resultTextColor = _hbdResourceManager.GetColor(HBDColorID.Increase);
                resultText = "+" + floatingTextValue;
            }

            uiFloatingText.RefreshView(resultText, _hbdResourceManager.GetFloatingTextSprite(floatingTextID),
                _hbdResourceManager.GetFloatingTextOutline(floatingTextID), resultTextColor);
            uiFloatingText.Animate(FloatingTextAnimationTime, animationDistance, OnAnimateFloatingTextChanged);
        }

        /// <summary>
        /// The completion parameter is the text's transform, which keys the callback map. The entry
        /// is removed and the text despawned before the callback runs, so a callback that spawns
        /// new text cannot lose its own entry.
        /// </summary>
        private void OnAnimateFloatingTextChanged(object onCompleteParam)
        {
            Transform instanceLabelFloatingText = onCompleteParam as Transform;
            Action onResolveFloatingText = _currentCallbackForResolvedFloatingTextChange[instanceLabelFloatingText];
            _currentCallbackForResolvedFloatingTextChange.Remove(instanceLabelFloatingText);

            PoolManager.Pools["GUI"].Despawn(instanceLabelFloatingText.transform);
            if (onResolveFloatingText != null)
                onResolveFloatingText();
        }

        /// <summary>
        /// Called by both the heal animation and the floating text. Only the call that brings the
        /// count to zero invokes the heal callback.
        /// </summary>
        private void OnPartResolveHealSequence()
        {
            _animationsCount--;

            if (_animationsCount == 0 && _onResolveHealSequence != null)
            {
                _onResolveHealSequence();
            }
        }

        /// <summary>
        /// Pending parts of the current hit, the wound animation and the floating text, plus the
        /// callback to run when both end.
        /// </summary>
        private int _woundAnimationsCount;
        private Action _onResolveHitCompleted;

        /// <summary>
        /// Shakes with preset 1 and plays a wound sound when damage is nonzero, or the defence
        /// sound chosen by kind when it is zero. The damage is negated for the floating text, so 4
        /// damage shows "-4" moving down. The callback fires after both the wound animation and the
        /// text end.
        /// </summary>
        public void PlayHitSequence(Hit hit, Action onResolveHitCompleted)
        {
            KindData destinationKindData = _combatFsm.CombatData.KindDataForID(hit.DestinationCoordinate.KindId);
            CombatEntityData destinationCombatEntityData
                = destinationKindData.CombatEntityForId(hit.DestinationCoordinate.combatEntityId);
            UI_CombatEntity uiDestinationCombatEntity 
                = _uiCombatBoardView.CombatEntityView(destinationCombatEntityData.ID);
            if (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance != null)
            {
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakePresets[1]);
            }

            if (hit.Damages != 0)
            {
                _hbdAudioManager.PlaySound(destinationCombatEntityData.Type, SoundType.Wound);
            }
            else if (hit.Damages == 0)
            {
                _hbdAudioManager.PlaySound(destinationKindData is MankindData ? SoundAssetID.DefenceSuccessful : SoundAssetID.DefenceFailed);
            }
            
            _woundAnimationsCount = 2;
            _onResolveHitCompleted = onResolveHitCompleted;
            uiDestinationCombatEntity.PlayWoundSequence(OnResolveWoundAnimationCompleted);
            AnimateFloatingText(-hit.Damages, HBDFloatingTextID.HP, uiDestinationCombatEntity.transform.position, 
                uiDestinationCombatEntity.transform.rotation, OnResolveWoundAnimationCompleted);
        }

        /// <summary>
        /// Public, so any extra call also lowers the count. Because the test is &lt;= 0, every call
        /// after the count reaches zero invokes the hit callback again.
        /// </summary>
        public void OnResolveWoundAnimationCompleted()
        {
            _woundAnimationsCount--;

            if (_woundAnimationsCount <= 0 && _onResolveHitCompleted != null)
            {
                _onResolveHitCompleted();
            }
        }

        /// <summary>
        /// Acts only when the entity's board view is a UI_Ship. Other entities return without
        /// change. Showing places the pointer on the ship, sets its sprite, starts an endless
        /// ping-pong move 0.4 units downward over 1 s, and shows two localized strings in the
        /// character balloon. Hiding cancels that tween and hides the balloon.
        /// </summary>
        public void ChangeCombatPointersVisibility(KindID kindId, string combatId, bool isVisible,
            List<CombatEntityData> targets = null, HBDSpriteID combatPointerGraphic = HBDSpriteID.CombatPointerAttack)
        {
            CombatEntityData combatEntityData = _combatFsm.CombatData.CombatEntityForId(combatId);
            UI_CombatEntity uiCombatEntity = _uiCombatBoardView.CombatEntityView(combatEntityData.ID);

            if (!(uiCombatEntity is UI_Ship))
            {
                return;
            }

            if (isVisible)
            {
                CombatPointer.enabled = true;
                CombatPointer.transform.position = uiCombatEntity.transform.position;
                CombatPointer.sprite = _hbdResourceManager.GetCombatSourcePointer(combatPointerGraphic);
                _combatPointerAnimation = LeanTween.moveY(CombatPointer.gameObject, CombatPointer.transform.position.y - 0.4f, 1f)
                    .setEase(LeanTweenType.easeOutQuad).setFrom(new Vector3(CombatPointer.transform.position.y - 0.3f, 0, 0)).
                    setRepeat(-1).setLoopPingPong();
                _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_SalvoShout") + " " + _hbdLocaleManager.GetString("STR_ChooseTarget"));
            }
            else
            {
                LeanTween.cancel(CombatPointer.gameObject, _combatPointerAnimation.id, false);
                CombatPointer.enabled = false;
                _uiCharacterPanel.HideBallonText();
            }
        }

        /// <summary>
        /// Spawns a burn effect as the first child of the die's parent, so it is drawn before the
        /// die's other siblings. It then plays the explosion with its sound and a preset-2 shake.
        /// The stored callback runs once the explosion ends.
        /// </summary>
        public void DisplayDiceBurn(UI_DiceController diceController, Action newOnDiceBurnCompleted)
        {
            _onDiceBurnCompleted = newOnDiceBurnCompleted;
            _currentDiceControllerBurn = diceController;
            _currentDiceBurnGO = _diceBurnFactory.Create(diceController.transform.parent);
            _currentDiceBurnGO.transform.SetAsFirstSibling();
            UI_DiceBurn uiDiceBurn = _currentDiceBurnGO.GetComponent<UI_DiceBurn>();
            uiDiceBurn.PlayExplosiveSequence(OnDiceBurnExplosionAnimationCompleted);
            _hbdAudioManager.PlaySound(SoundAssetID.DiceExplosion);

            if (Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance != null)
            {
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakePresets[2]);
            }
        }

        /// <summary>
        /// Deactivates the burnt die rather than destroying it, destroys the effect object, and
        /// then calls the stored completion, which must be non-null.
        /// </summary>
        private void OnDiceBurnExplosionAnimationCompleted(int animationId)
        {
            _currentDiceControllerBurn.gameObject.SetActive(false);
            ObjectUtils.SafeDestroy(_currentDiceBurnGO);
            _onDiceBurnCompleted();
        }

        /// <summary>
        /// Plays the splash sound, spawns a pooled splash under parent, and plays its idle
        /// animation. The splash is kept in one field, so only the latest splash is despawned when
        /// an animation ends.
        /// </summary>
        public void DisplaySplash(Transform parent, Vector3 position, Quaternion rotation)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.SplashSound);
            Transform  splashTransform = CreateSplash(parent, position, rotation);
            _splash = splashTransform.gameObject;
            AnimateSplash(_splash);
        }

        /// <summary>
        /// Spawns without a parent and then reparents with SetParent's default of keeping the world
        /// position, so the splash stays where it was spawned.
        /// </summary>
        private Transform CreateSplash(Transform parent, Vector3 position, Quaternion rotation)
        {
            Transform splashInstance = PoolManager.Pools["GUI"].Spawn(SplashPrefab.transform, position,
                rotation);
            splashInstance.SetParent(parent);
            return splashInstance;
        }

        /// <summary>
        /// Plays the idle animation through the splash's HBDAnimation on its Spine skeleton.
        /// OnAnimateSplash runs when it ends.
        /// </summary>
        private void AnimateSplash(GameObject splash)
        {
            HBDAnimation hbdSplashAnimation = splash.GetComponent<HBDAnimation>();
            Spine.Unity.SkeletonAnimation skeletonAnimation = splash.GetComponent<Spine.Unity.SkeletonAnimation>();
            hbdSplashAnimation.PlayAnimation(AnimationType.Idle, skeletonAnimation, OnAnimateSplash);
        }

        private void OnAnimateSplash(int animationId)
        {
            PoolManager.Pools["GUI"].Despawn(_splash.transform);

            if (OnDisplaySplashComplete != null)
            {
                OnDisplaySplashComplete();
            }
        }

        private GameObject _splash;

        private Vector3 _meleeAttackStartPosition;

        /// <summary>
        /// Rebuilds the shared target list with the board view of every entity of the kind, in the
        /// order of its CombatEntities.
        /// </summary>
        private void SetHelperTargets(KindData kindData)
        {
            s_targetsHelper.Clear();

            for (int i = 0; i < kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = kindData.CombatEntities[i];
                s_targetsHelper.Add(_uiCombatBoardView.CombatEntityView(combatEntityData.ID));
            }
        }

        private Action _processCreateAndMove;

        /// <summary>
        /// Adds a board entity of the given type at the column and row, then moves it off screen at
        /// the given speed and side. The same callback is both handed to the move clip and stored
        /// for OnCreateAndMoveAnimationCompleted.
        /// </summary>
        public void ProcessCreateAndMove(CreateAndMoveScenarioFlowData createAndMoveScenarioFlowData, Action onComplete)
        {
            _processCreateAndMove = onComplete;
            UI_CombatEntity newUiCombatEntity = 
                _uiCombatBoardView.AddCombatEntity(createAndMoveScenarioFlowData.CombatEntityType, 
                    createAndMoveScenarioFlowData.ColumnIndex, createAndMoveScenarioFlowData.RowIndex);

            CombatMoveAppearanceClip moveAppearanceClip =
                newUiCombatEntity.GetComponent<CombatMoveAppearanceClip>();

            moveAppearanceClip.MoveAwayFromScreenWithSpeed(createAndMoveScenarioFlowData.Speed,
                createAndMoveScenarioFlowData.IsRight, _processCreateAndMove, OnCreateAndMoveAnimationCompleted);
        }

        /// <summary>
        /// Clears the stored callback after invoking it, so a second completion does not call it
        /// again.
        /// </summary>
        private void OnCreateAndMoveAnimationCompleted(UI_CombatEntity uiCombatEntity)
        {
            if (_processCreateAndMove != null)
            {
                _processCreateAndMove();
            }

            _processCreateAndMove = null;
        }

        /// <summary>
        /// Winner kind stored by PlayWinnerCinematics for TargetReachedInWinnerCinematics.
        /// </summary>
        private KindID _currentKindId;

        /// <summary>
        /// When the winner has no entities the cinematic is skipped and onCompleted is invoked at
        /// once.
        /// </summary>
        public void PlayWinnerCinematics(Action onCompleted)
        {
            // Asks the rules for the winning kind and, when it has entities, targets the view of
            // the last entity in its list with the final-attack cinematic.
            _currentKindId = _combatFsm.CombatRules.KindIdWinner(_combatFsm.CombatData);

            KindData kindData = _combatFsm.CombatData.KindDataForID(_currentKindId);
            if (kindData.CombatEntities.Count == 0)
            {
                if (onCompleted != null)
                {
                    onCompleted();
                }
                return;
            }
            CombatEntityData combatEntityData = kindData.CombatEntities[kindData.CombatEntities.Count - 1];
            UI_CombatEntity targetUiCombatEntity = _uiCombatBoardView.CombatEntityView(combatEntityData.ID);
            _cinematicsFinalAttack.Setup(targetUiCombatEntity, TargetReachedInWinnerCinematics, onCompleted);
            _cinematicsFinalAttack.Play();
        }

        /// <summary>
        /// Celebrates with the win sound when the winner is mankind. Otherwise it plays the attack
        /// sound of the entity type behind the reached view.
        /// </summary>
        public void TargetReachedInWinnerCinematics(UI_CombatEntity uiCombatEntity)
        {
            KindData kindData = _combatFsm.CombatData.KindDataForID(_currentKindId);

            if (kindData is MankindData)
            {
                _hbdAudioManager.PlaySound(SoundAssetID.WinCelebrate);
            }
            else
            {
                string entityId = _uiCombatBoardView.GetCombatEntityIDByView(uiCombatEntity);
                CombatEntityData combatEntityData = kindData.CombatEntityForId(entityId);
                _hbdAudioManager.PlaySound(combatEntityData.Type, SoundType.Attack);
            }
        }

        /// <summary>
        /// Steps must run in this order. Setup stores the callback and empties the shared list, the
        /// second step fills it with temporary modifier copies, and the last step animates them.
        /// </summary>
        public void AnnounceEffectChanged(List<ModifierChangedData> modifierChangedDatas, string messageId,
            Action onDisplayBeginningEffectCompleted)
        {
            AnnounceChangingEffectStatusSetup(onDisplayBeginningEffectCompleted);
            AddInstanceModifiersForChangingEffectStatus(modifierChangedDatas, s_uiNewInstanceModifierPanelsHelper);
            RunAnnounceChangingEffectStatusAnimations(messageId);
        }

        private void AnnounceChangingEffectStatusSetup(Action onDisplayBeginningEffectCompleted)
        {
            _onChangingEffectStatusAnimationCompleted = onDisplayBeginningEffectCompleted;
            s_uiNewInstanceModifierPanelsHelper.Clear();
        }

        /// <summary>
        /// For each change, finds the entity's modifier panels of that type and copies the first
        /// ModifierQuantity of them into the character panel at the same positions. A quantity of
        /// -1 means all found panels, so three panels give three copies.
        /// </summary>
        private void AddInstanceModifiersForChangingEffectStatus(List<ModifierChangedData> modifierChangedDatas,
            List<UI_BaseModifierPanel> instanceModifierPanelsList)
        {
            for (int i = 0; i < modifierChangedDatas.Count; i++)
            {
                KindData kindData = _combatFsm.CombatData.KindDataForID(modifierChangedDatas[i].KindId);
                IKindCombatManager uiKindCombatManager = GetProperKindCombatManager(kindData);
                UI_CombatEntityStats combatEntityStats = uiKindCombatManager.GetCombatEntityStats(modifierChangedDatas[i].EntityId);
                List<UI_BaseModifierPanel> modifierPanels = combatEntityStats.UICombatEntityStickedStats.
                    GetModifierPanel(modifierChangedDatas[i].ModifierType, s_uiModifierPanelsHelper);

                int modifiersToBeDisplayed = modifierChangedDatas[i].ModifierQuantity;

                if (modifierChangedDatas[i].ModifierQuantity == -1)
                {
                    modifiersToBeDisplayed = modifierPanels.Count;
                }

                for (int k = 0; k < modifiersToBeDisplayed; k++)
                {
                    UI_BaseModifierPanel uiModifierPanel = modifierPanels[k];
                    // Copies are parented to the character panel so they can fly from their stat
                    // positions to its effect icon.
                    GameObject iconGo = _uiEntityModifierFactory.Create(_uiCharacterPanel.transform);
                    iconGo.transform.position = uiModifierPanel.transform.position;
                    UI_BaseModifierPanel uiModifierPanelInstance = iconGo.GetComponent<UI_BaseModifierPanel>();
                    uiModifierPanelInstance.RefreshView(uiModifierPanel.Modifier);
                    instanceModifierPanelsList.Add(uiModifierPanelInstance);
                }
            }
        }

        /// <summary>
        /// Counts the copies as pending animations. With none, the callback runs at once and no
        /// balloon is shown. Otherwise the balloon shows the localized message, and each copy moves
        /// linearly to the effect icon over the move time while scaling from one to the icon's
        /// scale over half that time.
        /// </summary>
        public void RunAnnounceChangingEffectStatusAnimations(string messageId)
        {
            _changingEffectStatusAnimationCount = s_uiNewInstanceModifierPanelsHelper.Count;
            
            if(_changingEffectStatusAnimationCount>0)
            {
                _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString(messageId));

            for (int i = 0; i < s_uiNewInstanceModifierPanelsHelper.Count; i++)
            {
                UI_BaseModifierPanel uiModifierPanelInstance = s_uiNewInstanceModifierPanelsHelper[i];
                LeanTween.move(uiModifierPanelInstance.gameObject, _uiCharacterPanel.EffectIcon.transform.position, ChangingEffectStatusAnimationMoveTime).
                    setEaseLinear().setOnComplete(OnModifiedPanelMoveCompleted).
                    setOnCompleteParam(uiModifierPanelInstance);
                LeanTween.scale(uiModifierPanelInstance.gameObject, new Vector3(_uiCharacterPanel.EffectIcon.transform.localScale.x,
                _uiCharacterPanel.EffectIcon.transform.localScale.y,
                _uiCharacterPanel.EffectIcon.transform.localScale.z), ChangingEffectStatusAnimationMoveTime / 2f).
                    setFrom(Vector3.one).setEase(LeanTweenType.easeInOutCirc);
                }

            }
            else if (_onChangingEffectStatusAnimationCompleted != null)
            {
                _onChangingEffectStatusAnimationCompleted();
            }
        }

        /// <summary>
        /// The first arrival, seen while the count still equals the list size, shows the effect
        /// icon with that copy's modifier. Each arrival destroys its copy and lowers the count. For
        /// example, with three copies the icon is set on the first and the finishing coroutine
        /// starts on the third.
        /// </summary>
        private void OnModifiedPanelMoveCompleted(object param)
        {
            UI_BaseModifierPanel uiModifierPanelInstance = param as UI_BaseModifierPanel;

            if (_changingEffectStatusAnimationCount == s_uiNewInstanceModifierPanelsHelper.Count)
            {
                _uiCharacterPanel.EffectIcon.RefreshView(uiModifierPanelInstance.Modifier);
                _uiCharacterPanel.EffectIcon.gameObject.SetActive(true);
            }

            ObjectUtils.SafeDestroy(uiModifierPanelInstance.gameObject);
            _changingEffectStatusAnimationCount--;

            if (_changingEffectStatusAnimationCount <= 0)
            {
                StartCoroutine(OnAllModifiedPanelsAnimationsCompleted());
            }
        }

        /// <summary>
        /// Keeps the icon and balloon visible for the display time, then hides both and invokes the
        /// stored callback.
        /// </summary>
        private IEnumerator OnAllModifiedPanelsAnimationsCompleted()
        {
            yield return new WaitForSeconds(ChangingEffectStatusAnimationDisplayTime);
            _uiCharacterPanel.EffectIcon.gameObject.SetActive(false);
            _uiCharacterPanel.HideBallonText();

            if (_onChangingEffectStatusAnimationCompleted != null)
            {
                _onChangingEffectStatusAnimationCompleted();
            }
        }

        private int _changingEffectStatusAnimationCount;
        private Action _onChangingEffectStatusAnimationCompleted;

        /// <summary>
        /// Sing wraps the text in sprite tags on both sides. Fish replaces the whole text with one
        /// localized string. Any other style returns the text unchanged.
        /// </summary>
        public string ApplyTalkStyle(string text, global::Data.Player.CaptainData captainData)
        {
            if(captainData.CharacterPresetData.TalkStyle == global::_Game.Scripts.Data.Character.CharacterTalkStyle.Sing)
            {
                text = "<sprite=8> " + text + " <sprite=8>";
            }
            else if(captainData.CharacterPresetData.TalkStyle == global::_Game.Scripts.Data.Character.CharacterTalkStyle.Fish)
            {
                text = _hbdLocaleManager.GetString("STR_FishStyle");
            }
            return text;
        }

        /// <summary>
        /// A forced hide wins over the controller's undo state. Otherwise the button is shown
        /// exactly when the controller allows undo.
        /// </summary>
        public void RefreshUndoButton(bool isForceHide = false)
        {
            if (isForceHide)
            {
                UIUndoButton.Hide();
                return;
            }

            if (_combatController.IsUndoAllowed())
            {
                UIUndoButton.Show();
            }
            else
            {
                UIUndoButton.Hide();
            }
        }

        /// <summary>
        /// Sets whether the button can be used. It does not change whether the button is shown.
        /// </summary>
        public void EnableUndoButton(bool isEnable)
        {
            UIUndoButton.SetEnable(isEnable);
        }

        /// <summary>
        /// Only one salvo undo button is tracked at a time. Enabling another replaces the stored
        /// reference.
        /// </summary>
        public void EnableSalvoUndoButton(GenericButton salvoUndoButton)
        {
            _currentSalvoUndoButton = salvoUndoButton;
            _currentSalvoUndoButton.gameObject.SetActive(true);
            _currentSalvoUndoButton.SetButtonClickListener(OnSalvoUndoButton);
        }

        /// <summary>
        /// Hides the stored button and detaches this listener before undoing, so each click leads
        /// to one undo.
        /// </summary>
        public void OnSalvoUndoButton()
        {
            _currentSalvoUndoButton.gameObject.SetActive(false);
            _currentSalvoUndoButton.UnsetButtonClickListener(OnSalvoUndoButton);
            _combatController.Undo();
        }

        private GenericButton _currentSalvoUndoButton;

        /// <summary>
        /// Does nothing when the combat data has no fog at sea. Otherwise it starts the hard or
        /// common fog effect as asked.
        /// </summary>
        public void TurnOnFogAtSea(bool isHardffect = false)
        {
            if (!_combatFsm.CombatData.IsFogAtSeaExists())
            {
                return;
            }

            if (isHardffect)
            {
                _fogAtSeaManager.StartHardEffect();
            }
            else
            {
                _fogAtSeaManager.StartCommonEffect();
            }
        }

        /// <summary>
        /// Stops the fog effect, again only when the combat data has fog at sea.
        /// </summary>
        public void TurnOffFogAtSea()
        {
            if (!_combatFsm.CombatData.IsFogAtSeaExists())
            {
                return;
            }

            _fogAtSeaManager.StopEffect();
        }
    }
}
