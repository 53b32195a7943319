/*
 * Counterpart of CombatHandler for handlers run by a CombatMinionFsm. Its getters cast the
 * dispatcher and player with as-casts and read combat data and rules from that FSM, with no kind
 * accessors.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Player;
using Evsalor.Fsm.Handler;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player
{
    public class CombatMinionHandler : BaseHandler
    {
        public CombatMinionFsm GetCombatMinionFsm()
        {
            return _fsmDispatcher as CombatMinionFsm;
        }

        public CombatData GetCombatData()
        {
            return GetCombatMinionFsm().CombatData;
        }

        public ICombatRules GetCombatRules()
        {
            return GetCombatMinionFsm().CombatRules;
        }

        public HBDPlayer GetPlayer()
        {
            return Player as HBDPlayer;
        }
    }
}
