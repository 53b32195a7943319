/*
 * Ends the booty phase for the human side. ProcessRequest pauses the dispatcher, hides the kind's
 * combat panel and opens the booty window. Once the window is shown, the scenario flow runs. When
 * the window reports the end state was chosen, the dispatcher resumes and the prize request is
 * answered without any field written to it.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.View.Combat;
using Evsalor.Fsm.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindEndBootyStateHandler : CombatHandler
    {
        [Inject]
        private ScenarioFlowHandler _scenarioFlowHandler;

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        [Inject]
        private CampaignManager _campaignManager;

        [Inject]
        private UI_BootyPhaseManager _uiBootyPhaseManager;

        [Inject]
        private UI_CombatManager _uiCombatManager;

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is ChooseBootyPrizeRequest;
        }

        public override void Activate()
        {
            // The subscription lives only between Activate and Deactivate, so an end choice made
            // outside that span does not resume the dispatcher.
            _uiBootyPhaseManager.OnEndStateChosen += OnEndBootyStateChosen;
        }

        public override void Deactivate()
        {
            _uiBootyPhaseManager.OnEndStateChosen -= OnEndBootyStateChosen;
        }

        private void OnEndBootyStateChosen()
        {
            _fsmDispatcher.Unpause();
            _fsmDispatcher.SendRequestResponse();
        }

        public override void ProcessRequest()
        {
            _fsmDispatcher.Pause();

            _uiCombatManager.HideKindCombatManager();

            _uiBootyPhaseManager.Show(OnBootyPhaseWindowShown);
        }

        private void OnBootyPhaseWindowShown()
        {
            _scenarioFlowHandler.ProcessScenarioFlow(ProcessScenarioFlowDefaultFinal);
        }

        private void ProcessScenarioFlowDefaultFinal()
        {
        }
    }
}
