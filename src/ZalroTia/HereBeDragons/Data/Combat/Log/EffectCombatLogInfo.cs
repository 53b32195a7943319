/*
 * Base log entry for effects, holding any number of source-to-destination interaction coordinates.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
	/// <summary>
	/// Represent the Base Combat Log Information for effect that occurs
	/// </summary>
	public class EffectCombatLogInfo : CombatLogInfo
	{
		private List<InteractionCoordinate> _interactionCoordinates = new List<InteractionCoordinate>();

		/// <summary>
		/// Constructor
		/// </summary>
		public EffectCombatLogInfo()
		{
		}

		/// <summary>
		/// Stores a copy built from all four values, so later changes to the argument do not alter
		/// the log.
		/// </summary>
		public void AddCoordinate(InteractionCoordinate newInteractionCoordinate)
		{
			InteractionCoordinate interactionCoordinate = new InteractionCoordinate(newInteractionCoordinate.SourceKindId, newInteractionCoordinate.SourceCombatId, true);
			interactionCoordinate.DestinationKindId = newInteractionCoordinate.DestinationKindId;
			interactionCoordinate.DestinationCombatId = newInteractionCoordinate.DestinationCombatId;
			_interactionCoordinates.Add(interactionCoordinate);
		}

		/// <summary>
		/// An index outside 0 to Count() minus 1 throws ArgumentOutOfRangeException from the list.
		/// </summary>
		public InteractionCoordinate CoordinateAt(int index)
		{
			return _interactionCoordinates[index];
		}

		public int Count()
		{
			return _interactionCoordinates.Count;
		}
	}
}
