/*
 * Serializable holder for the command points a minion has collected, starting at zero; the setter
 * accepts any value.
 */
using System;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    [Serializable]
    public class CombatMinionData
    {
        private int _collectedCommandPoints = 0;

        public CombatMinionData()
        { }

        public int CollectedCommandPoints
        {
            get { return _collectedCommandPoints; }
            set { _collectedCommandPoints = value; }
        }
    }
}
