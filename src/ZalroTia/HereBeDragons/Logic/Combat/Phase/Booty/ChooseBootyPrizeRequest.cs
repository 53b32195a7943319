/*
 * Declares a request with no fields or overrides of its own beyond BaseRequest.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public class ChooseBootyPrizeRequest : BaseRequest
    {
        public ChooseBootyPrizeRequest()
        {
        }
        
    }
}
