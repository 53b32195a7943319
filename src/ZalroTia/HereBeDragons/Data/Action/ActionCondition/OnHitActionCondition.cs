/*
 * Has no check of its own. It only carries effects, and the inherited IsFulfil overloads both
 * return false.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class OnHitActionCondition : BaseActionCondition
    {
        public OnHitActionCondition(List<BaseActionEffect> newEffects) : base(newEffects)
        {

        }
    }
}
