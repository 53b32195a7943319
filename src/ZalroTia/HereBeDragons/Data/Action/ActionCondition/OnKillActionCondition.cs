/*
 * Holds effects without any test. Both IsFulfil overloads fall back to the base, which always
 * returns false.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class OnKillActionCondition : BaseActionCondition
    {
        public OnKillActionCondition(List<BaseActionEffect> newEffects) : base(newEffects)
        {

        }
    }
}
