/*
 * Base for handlers run by a CombatFsm, giving typed access to the combat data, rules, acting
 * player and its kind. Every getter relies on as-casts. If the dispatcher is not a CombatFsm, or
 * the player not an HBDPlayer, the cast yields null and the chained member access throws.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Player;
using Evsalor.Fsm;
using Evsalor.Fsm.Handler;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player
{
    public class CombatHandler : BaseHandler
    {
        public CombatFsm GetCombatFsm()
        {
            return _fsmDispatcher as CombatFsm;
        }

        public CombatData GetCombatData()
        {
            return GetCombatFsm().CombatData;
        }

        public ICombatRules GetCombatRules()
        {
            return GetCombatFsm().CombatRules;
        }

        public HBDPlayer GetPlayer()
        {
            return Player as HBDPlayer;
        }

        public KindID GetKindID()
        {
            return GetPlayer().KindData.KindID;
        }

        public KindData GetKindData()
        {
            return GetPlayer().KindData;
        }
    }
}
