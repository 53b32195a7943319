/*
 * Adds nothing to the flow handler data. All three arguments go straight to the base constructor,
 * which resolves the kind type by name.
 */
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ScenarioFlowRollDiceHandlerData : ScenarioFlowHandlerData
    {
        public ScenarioFlowRollDiceHandlerData(bool newIsHandlerToAdd, HandlerType newHandlerType, string newSourceKindName) 
            : base(newIsHandlerToAdd, newHandlerType, newSourceKindName)
        {
            
        }
    }
}
