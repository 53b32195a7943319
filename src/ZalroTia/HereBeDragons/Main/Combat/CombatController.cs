/*
 * Sets up and drives one combat scene. The constructor registers the combat and minion FSMs in a
 * group dispatcher. Zenject's Initialize restores campaign progress, gives both FSMs one shared
 * data and rules pair, and starts world generation, whose callback starts waves and clouds. On the
 * first Tick the saved combat data is loaded and both FSMs are handed to the scenario loader.
 * Undo, wired to the undo button, rebuilds data and rules from the save while keeping track of
 * which main flow blocks were done.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.Logic.Player.AI;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.Main;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.World;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ZalroTia.HereBeDragons.Main.Combat
{
    public class CombatController : IInitializable, ITickable, global::System.IDisposable
    {
        /// <summary>
        /// Set on the first Tick, so loading and the handover to the scenario loader happen only
        /// once.
        /// </summary>
        private bool _isStarted;

        private readonly CombatFsm _combatFsm;
        private readonly CombatMinionFsm _combatMinionFsm;

        private CombatDataFactory _combatDataFactory;
        private CombatRulesFactory _combatRulesFactory;

        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private GameSerializer _gameSerializer;

        [Inject] private CampaignManager _campaignManager;

        [Inject] private CommandPointsAbilityFactory _commandPointsAbilityFactory;
        [Inject] private UI_ScenarioLoader UIScenarioLoader;

        [Inject] private WorldCreator _worldCreator;
        [Inject] private WaveMaker _waveMaker;
        [Inject] private HBDResourceManager _HBDResourceManager;
        [Inject] private CloudsManager _cloudsManager;
        [Inject] private HBDResourceManager _hbdResourcesManager;
        [Inject] private HBDAudioManager _hbdAudioManager;
        
        [Inject] private UI_UndoButton _uiUndoButton;
        [Inject] private UI_AttackTargetDetector _uiAttackTargetDetector;

        /// <summary>
        /// Holds both FSMs after construction. Undo checks, undo saving and reloading of data and
        /// rules all go through it.
        /// </summary>
        private _Game.Scripts.Logic.Combat.State.HBDFsmGroupDispatcher _hbdFsmGroupDispatcher = new _Game.Scripts.Logic.Combat.State.HBDFsmGroupDispatcher();
        
        /// <summary>
        /// Used only inside Undo. It records each main flow block's done flag before the reload, so
        /// the flags can be put back after the scenario is reset.
        /// </summary>
        private Dictionary<ScenarioFlowData, bool> _scenarioFlowStates = new Dictionary<ScenarioFlowData, bool>();

        /// <summary>
        /// Zwraca CombatController obiekt.
        /// </summary>
        /// <param name="newCombatDataFactory">Factory for data objects</param>
        /// <param name="newCombatRulesFactory">Factory for rules objects</param>
        /// <param name="newCombatFsm">FSM CombatFsm - gameplay part</param>
        /// <param name="newCombatMinionFsm">FSM CombatMinionFsm - minions part</param>
        public CombatController(
            CombatDataFactory newCombatDataFactory,
            CombatRulesFactory newCombatRulesFactory,
            CombatFsm newCombatFsm,
            CombatMinionFsm newCombatMinionFsm)
        {
            _combatFsm = newCombatFsm;
            _combatMinionFsm = newCombatMinionFsm;
            
            _combatDataFactory = newCombatDataFactory;
            _combatRulesFactory = newCombatRulesFactory;

            // Registration order is the combat FSM first, then the minion FSM.
            _hbdFsmGroupDispatcher.AddFsm(_combatFsm);
            _hbdFsmGroupDispatcher.AddFsm(_combatMinionFsm);
        }

        /// <summary>
        /// Inicjalizuje obiekt CombatController.
        /// </summary>
        public void Initialize()
        {
            // Only campaign state is loaded here. The save is loaded again with the FSM's combat
            // data on the first Tick.
            if (_gameSerializer.IsGameDataExist())
            {
                _gameSerializer.Load(_campaignManager);
            }
            
            CombatData data = _combatDataFactory.Create();
            ICombatRules rules = _combatRulesFactory.Create();
            // Both FSMs receive the same data and rules instances, so a change made through one is
            // visible to the other.
            _combatFsm.Initialize(data, rules);
            _combatMinionFsm.Initialize(data, rules);

            CreateWorld();
            // Dispose removes this same listener, so the two calls form a pair.
            _uiUndoButton.SetButtonClickListener(Undo);
        }

        public void Dispose()
        {
            _uiUndoButton.UnsetButtonClickListener(Undo);
        }

        /// <summary>
        /// Tworzy wygląd ziemi i chmur.
        /// </summary>
        private void CreateWorld()
        {
            // The handler is attached before Initialize, so the event is not missed if generation
            // finishes during that call.
            _worldCreator.OnWoldGenerated += OnWoldGenerated;
            _worldCreator.Initialize();
        }

        /// <summary>
        /// Wywoływana, gdy ziemia i chmury są już utworzone.
        /// </summary>
        private void OnWoldGenerated()
        {
            bool hasAcidSea = false;
            // Unsubscribing at once means this handler runs only once per subscription.
            _worldCreator.OnWoldGenerated -= OnWoldGenerated;

            // Every acid sea kind starts the wave maker with the acid sea sector count and wave
            // objects. With no acid sea kind, the default wave list is used instead.
            for(int i = 0; i < _combatFsm.CombatData.KindDatas.Count; i++)
            {
                if (_combatFsm.CombatData.KindDatas[i].SubType == KindSubType.AcidSea)
                {
                    hasAcidSea = true;
                    _waveMaker.SectorsCount = _HBDResourceManager.AcidSeaSectorsCount;
                    _waveMaker.StartWaveMaker(_HBDResourceManager.GetWaveObjectListByKindName(KindSubType.AcidSea));
                }
            }

            if(!hasAcidSea)
            {
                _waveMaker.StartWaveMaker(_HBDResourceManager.GetWaveObjectDefaultList());
            }

            ScenarioData currentScenario = _campaignManager.GetCurrentScenarioData();
            // Clouds are built from the current scenario's CloudsData, so the campaign manager
            // must already have a current scenario.
            _cloudsManager.Initialize(currentScenario.CloudsData);

            _uiCombatManager.TurnOnFogAtSea(false);
        }

        /// <summary>
        /// Wykonuje logikę wewnątrz CombatController.
        /// </summary>
        public void Tick()
        {
            // Runs on the first Tick, after Initialize, so the combat data created there exists
            // before the save is loaded into it and the FSMs are reported ready.
            if (!_isStarted)
            {
                _isStarted = true;
                Load();
                UIScenarioLoader.SetFsmReadyToLoad(_combatFsm, _combatMinionFsm);
            }
        }
        
        /// <summary>
        /// Wczytuje z pliku dane aktualnej rozgrywki.
        /// </summary>
        private void Load()
        {
            if (_gameSerializer.IsGameDataExist())
            {
                // This overload also takes the FSM's combat data and the command-point ability
                // factory, unlike the campaign-only load in Initialize.
                _gameSerializer.Load(_campaignManager, _combatFsm.CombatData, _commandPointsAbilityFactory);   
            }
        }

        public bool IsUndoAllowed()
        {
            ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();
            // Undo is refused in three cases, checked in order: the scenario has the NoUndo
            // config, the current kind's player is not a HumanPlayer, or the group dispatcher
            // refuses. For example, on an AI player's turn the result is false.
            if (scenarioData.IsSetConfig(ScenarioConfig.NoUndo))
            {
                return false;
            }
            
            if (!(PlayerHelper.PlayerForKindID(_combatFsm.CombatData.CurrentKindID, _combatFsm.Players) is HumanPlayer))
            {
                return false;
            }

            return _hbdFsmGroupDispatcher.IsUndoAllowed();
        }

        /// <summary>
        /// Cofnij ostatni rezultat gracza.
        /// </summary>
        public void Undo()
        {
            // Nothing below runs unless the dispatcher's SaveForUndo returns true.
            if (_hbdFsmGroupDispatcher.SaveForUndo())
            {
                _uiCombatManager.EnableUndoButton(false);
                _uiAttackTargetDetector.StopTracking();
                
                // The done flags of the main flow are recorded here because scenarioData.Reset
                // runs further down, and they are applied again after it.
                _scenarioFlowStates.Clear();

                ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();
                for (int i = 0; i < scenarioData.MainFlow.Count; i++)
                {
                    ScenarioFlowData scenarioFlowData = scenarioData.MainFlow[i];
                    _scenarioFlowStates[scenarioFlowData] = scenarioFlowData.IsDone();
                }
                
                // The input handlers of both current players are switched off before their data is
                // replaced.
                _combatFsm.CurrentPlayer.DeactivateHandlers();
                _combatMinionFsm.CurrentPlayer.DeactivateHandlers();
                
                // New data and rules objects are built. If no save exists, they reach the
                // dispatcher exactly as created.
                CombatData data = _combatDataFactory.Create();
                ICombatRules rules = _combatRulesFactory.Create();

                if (_gameSerializer.IsGameDataExist())
                {
                    _gameSerializer.Load(_campaignManager, data, _commandPointsAbilityFactory);
                }
                
                _hbdFsmGroupDispatcher.Load(data, rules);

                scenarioData.Reset();
                
                // The lookup relies on MainFlow holding the same block objects after Reset. A
                // block not recorded above makes the dictionary indexer throw
                // KeyNotFoundException. Example: if block A was done and block B was not, then
                // after Reset only A is marked done again.
                for (int i = 0; i < scenarioData.MainFlow.Count; i++)
                {
                    ScenarioFlowData scenarioFlowData = scenarioData.MainFlow[i];
                    if (_scenarioFlowStates[scenarioFlowData])
                    {
                        scenarioFlowData.Done();
                    }
                }
                
                // Views are refreshed and the FSMs reactivated only after the data and flow flags
                // have been restored.
                _uiCombatManager.RefreshAllCombatViews();
                
                _combatFsm.Reactivate();
                _combatMinionFsm.Reactivate();
            }
        }

        public void Restart()
        {
            // The cursor and audio are reset before the combat scene is loaded again by name.
            ExitCombat();
            SceneManager.LoadScene("scn_combat");
        }

        public void ExitCombat()
        {
            // Only the cursor and the sound, ambient and music channels are reset here; changing
            // scene is left to the caller, as Restart does.
            _hbdResourcesManager.SetGameCursor();
            _hbdAudioManager.StopSound();
            _hbdAudioManager.StopAmbient();
            _hbdAudioManager.StopMusic();
        }
        
    }
}
