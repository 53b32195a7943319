/*
 * Zenject installer for the combat scene that registers the data factories, rule and player
 * factories, the combat controller, helper services, and the views, cameras and managers placed in
 * the scene, so they can be injected elsewhere. Scene objects and prefabs come in through
 * serialized fields set in the inspector. The combat configuration comes in through the injected
 * settings object, which InstallBindings reads first because later bindings pass it as a
 * constructor argument. View factories get their prefabs through WithArguments, and two
 * initializable types are given an explicit start order.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Data.Map;
using ZalroTia.HereBeDragons.Logic;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Helper;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.Tutorial;
using ZalroTia.HereBeDragons.Logic.Combat.Player;
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Player.AI;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.View.Animation; 
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger;
using ZalroTia.HereBeDragons.View.Combat.Initiative;
using ZalroTia.HereBeDragons.View.Combat.Cinematics;
using ZalroTia.HereBeDragons.View.Combat.SectionInfo;
using ZalroTia.HereBeDragons.View.Combat.SpecialEffects;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.World;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.Main.Combat
{
    public class CombatInstaller : MonoInstaller
    {
        /// <summary>
        /// Wraps the combat configuration so another installer can bind it as one object, which is
        /// injected into _settings below.
        /// </summary>
        [global::System.Serializable]
        public class CombatSettings 
        {
            public CombatConfiguration CombatConfiguration;
        }
        
        [SerializeField] public CombatFsm CombatFsm;
        [SerializeField] public CombatMinionFsm CombatMinionFsm;

        /// <summary>
        /// Injected before InstallBindings runs, so some installer must already have bound a
        /// CombatSettings instance when this one installs.
        /// </summary>
        [Inject] private CombatSettings _settings;
        [Inject] private CampaignManager _campaignManager;
        
        /// <summary>
        /// Scene updater components that are only registered as instances in InstallUpdaters and
        /// are not created here.
        /// </summary>
        [SerializeField] public CombatUpdater CombatUpdater = null;
        [SerializeField] public AICombatUpdater AICombatUpdater = null;
        
        /// <summary>
        /// Player prefabs, each passed to its player factory as a constructor argument in
        /// InstallCombat.
        /// </summary>
        [SerializeField] public HumanPlayer HumanPlayerPrefab;
        [SerializeField] public AIPlayer AIPlayerPrefab;
        [SerializeField] public CombatMinionHumanPlayer CombatMinionHumanPlayerPrefab;
        
        [SerializeField] public UI_NewCpAbilityPopuop UINewCpAbilityPopuop;
        [SerializeField] public UI_EndCombatView UIEndCombatView;
        [SerializeField] public UI_CombatBoardView UICombatBoardView;
        [SerializeField] public UI_CombatManager UICombatManager;
        [SerializeField] public UI_MankindCombatManager UIMankindCombatManager;
        [SerializeField] public UI_MonsterkindCombatManager UIMonsterkindCombatManager;
        [SerializeField] public UI_EnvironmentKindCombatManager UiEnvironmentKindCombatManager;
        [SerializeField] public UI_MateCombat UIMateCombatPrefab;
        [SerializeField] public UI_ConditionDescription UIConditionDescriptionPrefab;
        [SerializeField] public UI_CombatActionContainer UICombatActionContainerPrefab;
        [SerializeField] public UI_CombatAction1ActivityView UICombatAction1ActivityPrefab;
        [SerializeField] public UI_DiceSlot UIDiceSlotPrefab;
        [SerializeField] public UI_DiceCommandPointSlot UIDiceCommandPointSlotPrefab;
        [SerializeField] public UI_ActionCommandPointSlot UIActionCommandPointSlotPrefab;
        [SerializeField] public UI_DiceActivationSlot UIDiceActivationSlotPrefab;
        [SerializeField] public UI_CombatEntityStats UICombatEntityStatsPrefab;
        [SerializeField] public UI_CombatEntityStats UICombatEntityExtendedStatsPrefab;
        [SerializeField] public UI_CombatEntityCommandPointsSlot UICombatEntityCommandPointsSlotPrefab;
        [SerializeField] public UI_DiceActivationSlotsManager UISlotsManagerForStatsPrefab;
        [SerializeField] public UI_BootyPrizeOption UIBootyPrizeOptionPrefab;
        [SerializeField] public UI_BaseModifierPanel UIEntityModifierPrefab;
        [SerializeField] public UI_FreeDicePool UIFreeDicePool;
        [SerializeField] public UI_PendingDicePool UIPendingDicePool;
        [SerializeField] public UI_ChestDicePool UIChestDicePool;
        [SerializeField] public UI_CommandPointsView UICommandPointsView;
        [SerializeField] public UI_CombatMessage UICombatMessage;
        [SerializeField] public GameObject UICommandPointsTarget;
        [SerializeField] public UI_CombatLog UICombatLog;
        
        [SerializeField] public UI_InitiativeView UIInitiative;
        [SerializeField] public UI_DiceMovementDetector UIDiceMovementDetector;
        [SerializeField] public UI_DiceBurn UIDiceBurnPrefab;
        [SerializeField] public CombatIntroScreen CombatIntroScreen;
        [SerializeField] public DiceRollingManager DiceRollingManager;
        /// <summary>
        /// Camera and its shake component from the ProCamera2D library, bound as instances so view
        /// code can inject them.
        /// </summary>
        [SerializeField] public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D MainCamera;
        [SerializeField] public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake MainCameraShaker;
        [SerializeField] public WorldCreator WorldCreator;
        [SerializeField] public WaveMaker WaveMaker;
        [SerializeField] public CommandPointsSpawnManager CommandPointSpawner;

        [SerializeField] public UI_DiceModificators UIDiceModificators;
        
        [SerializeField] public UI_GameplayConversation UIGameplayConversation;
        [SerializeField] public UI_TutorialPopup UITutorialPopup;

        [SerializeField] public TweenAnimationsUtils TweenAnimationsUtils;

        [SerializeField] public UI_CharacterPanel UICharacterPanel;
        [SerializeField] public UI_BootyPhaseManager UIBootyPhaseManager;
        
        [SerializeField] public UI_EndAssignButton UIEndAssignButton;
        [SerializeField] public UI_AttackTargetDetector UiAttackTargetDetector;
        [SerializeField] public UI_BasicTargetDetector UIBasicTargetDetector;

        [SerializeField] public UI_DicePlunger UIDicePlunger;
        [SerializeField] public UI_DiceManagersView UIDiceManagersView;

        [SerializeField] public UI_PhaseInformer UIPhaseInformer;
        [SerializeField] public CombatAppearanceManager CombatAppearanceManager;
        [SerializeField] public UI_ActionToolTipsController UIActionToolTipsController;
        [SerializeField] public UI_EntityModifierTooltop UIEntityModifierTooltop;
        /// <summary>
        /// Four prefab variants of the extended dice stats view, named by slot count from 0 to 3,
        /// all passed to UI_CombatEntityExtendedDiceStatsFactory.
        /// </summary>
        [SerializeField] public UI_CombatEntityExtendedDiceStats CombatEntityStats0SlotPrefab;
        [SerializeField] public UI_CombatEntityExtendedDiceStats CombatEntityStats1SlotPrefab;
        [SerializeField] public UI_CombatEntityExtendedDiceStats CombatEntityStats2SlotsPrefab;
        [SerializeField] public UI_CombatEntityExtendedDiceStats CombatEntityStats3SlotsPrefab;
        [SerializeField] public UI_SkillTooltip UISkillTooltip;
        [SerializeField] public UI_GameMonsterGuide UIMonsterGuide;
        
        [SerializeField] public CloudsManager CloudsManager;
        [SerializeField] public CinematicsFinalAttack CinematicsFinalAttack;
        [SerializeField] public ScenarioFlowHandler ScenarioFlowHandler;
        [SerializeField] public UI_UndoButton UIUndoButton;
        [SerializeField] public UI_AttackInformation AttackInformationPrefab;

        [SerializeField] public FogAtSeaManager FogAtSeaManager;
        
        /// <summary>
        /// Copied from _settings at the start of InstallBindings; InstallCombat passes it to
        /// CombatDataFactory and CombatRulesFactory.
        /// </summary>
        private CombatConfiguration _combatConfiguration;

        /// <summary>
        /// The configuration must be cached before InstallCombat, because WithArguments captures
        /// the value of _combatConfiguration at the moment it is called. Execution order is set
        /// last, after the types it names have been bound.
        /// </summary>
        public override void InstallBindings()
        {
            _combatConfiguration = _settings.CombatConfiguration;
            InstallCombat();
            InstallUpdaters();
            
            InitExecutionOrder();
        }
        
        /// <summary>
        /// Binds the logic side of combat. NonLazy bindings are built when the container finishes
        /// installing, and the rest wait until something first resolves them.
        /// </summary>
        private void InstallCombat()
        {
            Container.Bind<LandTileDataFactory>().AsSingle().NonLazy();
            // BindInterfacesAndSelfTo also registers every interface CombatDataFactory implements.
            // Requests for the class or for any of those interfaces therefore get the same single
            // instance, and Zenject picks up any lifecycle interfaces it implements.
            Container.BindInterfacesAndSelfTo<CombatDataFactory>().AsSingle().WithArguments(_combatConfiguration)
                .NonLazy();
            Container.Bind<CombatRulesFactory>().AsSingle().WithArguments(_combatConfiguration).NonLazy();
            Container.Bind<HBDDiceDataFactory>().AsSingle().NonLazy();
            Container.Bind<EnvironmentEffectDataFactory>().AsSingle().NonLazy();
            
            // Player factories are not NonLazy, so each is created only when first requested and
            // gets its prefab through WithArguments.
            Container.Bind<HumanPlayerFactory>().AsSingle().WithArguments(HumanPlayerPrefab);
            Container.Bind<AIPlayerFactory>().AsSingle().WithArguments(AIPlayerPrefab);
            Container.Bind<AIDecision>().AsSingle().NonLazy();
            Container.Bind<CombatMinionHumanPlayerFactory>().AsSingle().WithArguments(CombatMinionHumanPlayerPrefab);
            
            // The prefabs are also bound directly, so injecting a HumanPlayer or AIPlayer yields
            // the prefab object itself.
            Container.BindInstance(AIPlayerPrefab);
            Container.BindInstance(HumanPlayerPrefab);
            Container.BindInstance(DiceRollingManager);
            Container.BindInstance(CombatFsm);
            Container.BindInstance(CombatMinionFsm);
            
            // The two state machines are passed here as explicit arguments and are also bound as
            // instances above, so both routes resolve to the same scene objects.
            Container.BindInterfacesAndSelfTo<CombatController>().AsSingle().WithArguments(CombatFsm, CombatMinionFsm);
            
            // Helpers are lazy singletons: one shared instance, created on first request.
            Container.Bind<DiceHelper>().AsSingle();
            Container.Bind<CombatLogicHelper>().AsSingle();
            Container.Bind<RollingDiceHandlerHelper>().AsSingle();
        }
        
        /// <summary>
        /// Registers the scene-placed views, managers and camera objects as instances, then binds
        /// the view factories with their prefabs. BindInstance binds each object under its field's
        /// declared type, so binding two instances of one type would make a single resolve of that
        /// type ambiguous.
        /// </summary>
        private void InstallUpdaters()
        {
            Container.BindInstance(MainCamera);
            Container.BindInstance(WorldCreator);
            Container.BindInstance(WaveMaker);
            Container.BindInstance(UIDiceModificators);
            Container.BindInstance(MainCameraShaker);
            Container.BindInstance(CombatUpdater);
            Container.BindInstance(AICombatUpdater);
            Container.BindInstance(CombatIntroScreen);
            Container.BindInstance(UIFreeDicePool);
            Container.BindInstance(UIPendingDicePool);
            Container.BindInstance(UIChestDicePool);
            Container.BindInstance(UICommandPointsView);
            Container.BindInstance(UIMankindCombatManager);
            Container.BindInstance(UIMonsterkindCombatManager);
            Container.BindInstance(UiEnvironmentKindCombatManager);
            Container.BindInstance(UICombatManager);
            Container.BindInstance(UICombatBoardView);
            Container.BindInstance(UICombatMessage);
            Container.BindInstance(UICombatLog);
            Container.BindInstance(UIInitiative);
            Container.BindInstance(UIDiceMovementDetector);
            Container.BindInstance(UIGameplayConversation);
            Container.BindInstance(UITutorialPopup);
            Container.BindInstance(TweenAnimationsUtils);
            Container.BindInstance(UICharacterPanel);
            Container.BindInstance(UIBootyPhaseManager);
            Container.BindInstance(UIEndAssignButton);
            Container.BindInstance(UiAttackTargetDetector);
            Container.BindInstance(UIBasicTargetDetector);
            Container.BindInstance(UIDicePlunger);
            // Renderer is read from the plunger at install time, so UIDicePlunger must be assigned
            // in the inspector or this line throws. Binding it lets consumers inject the renderer
            // directly.
            Container.BindInstance(UIDicePlunger.Renderer);
            Container.BindInstance(UIDiceManagersView);
            Container.BindInstance(UIPhaseInformer);
            Container.BindInstance(CombatAppearanceManager);
            Container.BindInstance(UIActionToolTipsController);
            Container.BindInstance(UIEntityModifierTooltop);
            Container.BindInstance(UISkillTooltip);
            Container.BindInstance(UIMonsterGuide);
            Container.BindInstance(UIEndCombatView);
            Container.BindInstance(CommandPointSpawner);
            
            Container.BindInstance(CloudsManager);
            Container.BindInstance(CinematicsFinalAttack);
            Container.BindInstance(ScenarioFlowHandler);
            Container.BindInstance(UINewCpAbilityPopuop);
            Container.BindInstance(UIUndoButton);
            Container.BindInstance(FogAtSeaManager);
            
            // These two factories receive no prefab, while the factories below get theirs through
            // WithArguments.
            Container.Bind<CombatActionViewFactory>().AsSingle();
            Container.Bind<CombatEntityStatsViewFactory>().AsSingle();
            Container.Bind<UI_MateCombatFactory>().AsSingle().WithArguments(UIMateCombatPrefab);
            Container.Bind<UI_ConditionDescriptionFactory>().AsSingle().WithArguments(UIConditionDescriptionPrefab);
            Container.Bind<UI_CombatActionContainerFactory>().AsSingle().WithArguments(UICombatActionContainerPrefab);

            Container.Bind<UI_CombatAction1ActivityViewFactory>().AsSingle().WithArguments(UICombatAction1ActivityPrefab);
            Container.Bind<UI_DiceSlotFactory>().AsSingle().WithArguments(UIDiceSlotPrefab);
            Container.Bind<UI_DiceCommandPointSlotFactory>().AsSingle().WithArguments(UIDiceCommandPointSlotPrefab);
            Container.Bind<UI_ActionCommandPointSlotFactory>().AsSingle().WithArguments(UIActionCommandPointSlotPrefab);
            Container.Bind<UI_DiceActivationSlotFactory>().AsSingle().WithArguments(UIDiceActivationSlotPrefab);
            // Both prefabs are of type UI_CombatEntityStats, so the factory receives two arguments
            // of the same type.
            Container.Bind<UI_CombatEntityStatsFactory>().AsSingle()
                .WithArguments(UICombatEntityStatsPrefab, UICombatEntityExtendedStatsPrefab);
            Container.Bind<UI_CombatEntityCommandPointsSlotFactory>().AsSingle()
                .WithArguments(UICombatEntityCommandPointsSlotPrefab);
            Container.Bind<UI_SlotsManagerForStatsFactory>().AsSingle().WithArguments(UISlotsManagerForStatsPrefab);
            Container.Bind<UI_DiceBurnFactory>().AsSingle().WithArguments(UIDiceBurnPrefab);
            // Unlike the other factories, this one receives a plain GameObject rather than a typed
            // component prefab.
            Container.Bind<UI_CommandPointsTargetFactory>().AsSingle().WithArguments(UICommandPointsTarget);

            Container.Bind<UI_BootyPrizeFactory>().AsSingle().WithArguments(UIBootyPrizeOptionPrefab);
            Container.Bind<UI_EntityModifierFactory>().AsSingle().WithArguments(UIEntityModifierPrefab);

            // The four extended-stats variants share one type and are passed in slot-count order
            // 0, 1, 2, 3.
            Container.Bind<UI_CombatEntityExtendedDiceStatsFactory>().AsSingle().WithArguments(
                CombatEntityStats0SlotPrefab,
                CombatEntityStats1SlotPrefab,
                CombatEntityStats2SlotsPrefab,
                CombatEntityStats3SlotsPrefab
                );
            Container.Bind<UI_AttackInformationFactory>().AsSingle().WithArguments(AttackInformationPrefab);
        }
        
        /// <summary>
        /// Zenject calls Initialize on lower order values first, and the default is 0.
        /// CombatDataFactory (-2) therefore initializes before CombatController (-1), and both
        /// initialize before any initializable left at the default. The order applies only to types
        /// registered as IInitializable, which BindInterfacesAndSelfTo does for them if they
        /// implement it.
        /// </summary>
        private void InitExecutionOrder()
        {
            Container.BindInitializableExecutionOrder<CombatDataFactory>(-2);
            Container.BindInitializableExecutionOrder<CombatController>(-1);
        }
    }
}
