/*
 * Log entry for a superburn, recording the affected kind, the damage amount and a count, all fixed
 * at construction and read-only afterward.
 */
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information for an Superburn attack
    /// </summary>
    public class SuperburnCombatLogInfo : CombatLogInfo
    {
        private KindID _kindId;
        private int _damages;
        private int _count;

        // Constructor
        public SuperburnCombatLogInfo(KindID newKindId, int newDamages, int newCount)
        {
            _kindId = newKindId;
            _damages = newDamages;
            _count = newCount;
        }

        #region Specific Fields

        public KindID KindID
        {
            get { return _kindId; }
        }

        public int Damages
        {
            get { return _damages; }
        }

        public int Count
        {
            get { return _count; }
        }

        #endregion

    }
}
