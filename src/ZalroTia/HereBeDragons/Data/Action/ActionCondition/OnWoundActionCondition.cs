/*
 * Adds no condition logic. It keeps the effects list, and both inherited IsFulfil checks return
 * false.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class OnWoundActionCondition : BaseActionCondition
    {
        public OnWoundActionCondition(List<BaseActionEffect> newEffects) : base(newEffects)
        {

        }
    }
}
