/*
 * Records damage dealt to one destination, identified by kind and entity ID, together with the
 * coordinates of its sources.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class HitCoordinate
    {
        /// <summary>
        /// The public fields default to KindID.None and an empty ID, so the parameterless
        /// constructor yields an unset coordinate.
        /// </summary>
        public KindID KindId = KindID.None;
        public string combatEntityId = string.Empty;

        public HitCoordinate(KindID newKindId, string newCombatEntityId)
        {
            KindId = newKindId;
            combatEntityId = newCombatEntityId;
        }

        public HitCoordinate()
        { }
    }

    public class Hit
    {
        private HitCoordinate _destinationCoordinate;
        private List<HitCoordinate> _sourceCoordinates;
        private int _damages;

        /// <summary>
        /// Leaves both coordinates null; only the public constructors create them.
        /// </summary>
        protected Hit(int newDamages)
        {
            _damages = newDamages;
        }

        /// <summary>
        /// The destination is copied into a new HitCoordinate. The source list, however, receives
        /// the same HitCoordinate references, so later edits to a source object show through.
        /// </summary>
        public Hit(HitCoordinate newDestinationCoordinate, List<HitCoordinate> newSourceCoordinates, int newDamages) : this(newDamages)
        {
            _destinationCoordinate = new HitCoordinate();
            _sourceCoordinates = new List<HitCoordinate>();

            _destinationCoordinate.KindId = newDestinationCoordinate.KindId;
            _destinationCoordinate.combatEntityId = newDestinationCoordinate.combatEntityId;

            _sourceCoordinates.AddRange(newSourceCoordinates);
        }

        /// <summary>
        /// Leaves the source list empty rather than null.
        /// </summary>
        public Hit(KindID destKindId, string destCombatCombatEntityId, int newDamages) : this(newDamages)
        {
            _destinationCoordinate = new HitCoordinate();
            _sourceCoordinates = new List<HitCoordinate>();

            _destinationCoordinate.KindId = destKindId;
            _destinationCoordinate.combatEntityId = destCombatCombatEntityId;
        }

        public int Damages
        {
            get { return _damages; }
        }

        public HitCoordinate DestinationCoordinate
        {
            get { return _destinationCoordinate; }
        }

        public List<HitCoordinate> SourceCoordinates
        {
            get { return _sourceCoordinates; }
        }
    }
}
