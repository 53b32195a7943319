/*
 * Pairs a heal amount with a coordinate naming who heals whom. Both public constructors build a
 * new InteractionCoordinate, so no coordinate passed in is ever shared.
 */
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class Heal
    {
        private InteractionCoordinate _interactionCoordinate;
        private int _healValue;

        /// <summary>
        /// Leaves the coordinate null; the public constructors chain here and then create it.
        /// </summary>
        protected Heal(int newHealValue)
        {
            _healValue = newHealValue;
        }

        public Heal(InteractionCoordinate newInteractionCoordinate, int newHeal) : this(newHeal)
        {
            _interactionCoordinate = new InteractionCoordinate();
            InteractionCoordinate.SourceKindId = newInteractionCoordinate.SourceKindId;
            InteractionCoordinate.SourceCombatId = newInteractionCoordinate.SourceCombatId;
            InteractionCoordinate.DestinationKindId = newInteractionCoordinate.DestinationKindId;
            InteractionCoordinate.DestinationCombatId = newInteractionCoordinate.DestinationCombatId;
        }

        /// <summary>
        /// Only the destination is set; the source keeps the coordinate's defaults of KindID.None
        /// and an empty ID.
        /// </summary>
        public Heal(KindID destKindId, string destCombatEntityId, int newDamages) : this(newDamages)
        {
            _interactionCoordinate = new InteractionCoordinate();
            InteractionCoordinate.DestinationKindId = destKindId;
            InteractionCoordinate.DestinationCombatId = destCombatEntityId;
        }

        public int HealValue
        {
            get { return _healValue; }
        }

        public InteractionCoordinate InteractionCoordinate
        {
            get { return _interactionCoordinate; }
        }
    }
}
