/*
 * Flow content that carries a single action effect to be applied when its flow entry is processed.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ActionEffectScenarioFlowData : BaseScenarioFlowContentDetails
    {
        private BaseActionEffect _actionEffect;
        
        public ActionEffectScenarioFlowData(BaseActionEffect newActionEffect)
        {
            _actionEffect = newActionEffect;
        }

        public BaseActionEffect ActionEffect => _actionEffect;
    }
}
