/*
 * Extends the combat-entity dice coordinate (kind id, combat entity id, dice index) with an attack
 * flag and an extended index. Both fields act as extra ordering keys after the base comparison and
 * are appended, in that order, to the binary stream. A copy constructor duplicates all five values
 * into a new instance.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class StatsDiceCoordinateDetails : CombatEntityDiceCoordinateDetails
    {
        private bool _isAttack;
        private int _extendedIndex;

        public StatsDiceCoordinateDetails()
        {
            
        }
        
        /// <summary>
        /// Passes the source's kind id, entity id and dice index to the base constructor, then
        /// copies the flag and the extended index.
        /// </summary>
        public StatsDiceCoordinateDetails(StatsDiceCoordinateDetails statsDiceCoordinateDetails) :
            base(statsDiceCoordinateDetails.KindId, statsDiceCoordinateDetails.CombatEntityId,
                statsDiceCoordinateDetails.DiceIndex)
        {
            _isAttack = statsDiceCoordinateDetails.IsAttack;
            _extendedIndex = statsDiceCoordinateDetails.ExtendedIndex;
        }

        public StatsDiceCoordinateDetails(KindID newKindId, string newCombatEntityId, bool newIsAttack, int newExtendedIndex, int newDiceIndex) : base(newKindId, newCombatEntityId, newDiceIndex)
        {
            _isAttack = newIsAttack;
            _extendedIndex = newExtendedIndex;
        }

        public bool IsAttack
        {
            get { return _isAttack; }
            set { _isAttack = value; }
        }

        public int ExtendedIndex
        {
            get { return _extendedIndex; }
            set { _extendedIndex = value; }
        }

        /// <summary>
        /// Order is the base comparison first, then `IsAttack` (false sorts before true), then
        /// `ExtendedIndex`. For example, with equal base values, a defence entry with index 3
        /// versus an attack entry with index 0 returns -1 at the flag step. A tie with a non-stats
        /// object throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int compareBase = base.CompareTo(obj);
            if (compareBase != 0)
            {
                return compareBase;
            }
            if (obj == null)
            {
                return 1;
            }

            StatsDiceCoordinateDetails sac = obj as StatsDiceCoordinateDetails;

            if (sac != null)
            {
                int compareAttack = _isAttack.CompareTo(sac.IsAttack);
                if (compareAttack != 0)
                {
                    return compareAttack;
                }
                return _extendedIndex.CompareTo(sac.ExtendedIndex);
            }
            else
            {
                throw new ArgumentException("Object is not a SourceActionCoordinate");
            }

            return -1;
        }
        
        public override void SaveData(global::System.IO.Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);
            // Flag then index, after the base fields; `LoadData` must read the same sequence.
            bformatter.Serialize(stream, _isAttack);
            bformatter.Serialize(stream, _extendedIndex);
        }

        public override void LoadData(global::System.IO.Stream stream, BinaryFormatter bformatter)
        {
            base.LoadData(stream, bformatter);
            _isAttack = (bool) bformatter.Deserialize(stream);
            _extendedIndex = (int) bformatter.Deserialize(stream);
        }
    }
}
