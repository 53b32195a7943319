/*
 * Carries an effects list with no check of its own. Both IsFulfil overloads keep the base result
 * of false.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public class NoneActionCondition : BaseActionCondition
    {
        public NoneActionCondition(List<BaseActionEffect> newEffects) : base(newEffects)
        {

        }
    }
}
