/*
 * Holds one group of combat interaction coordinates and a damage amount, both set once at
 * construction.
 */
namespace ZalroTia.HereBeDragons.Data.AI
{
	public class SalvoInteractionGroupData
	{
		private int _damages;
		private global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Combat.InteractionCoordinate> _interactions = new global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Combat.InteractionCoordinate>();
		/// <summary>
		/// AddRange copies the given coordinates into this object's own list, so later changes to
		/// newInteractions do not reach it; Interactions hands out that inner list itself.
		/// </summary>
		public SalvoInteractionGroupData(global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Combat.InteractionCoordinate> newInteractions, int newDamages)
		{
			_interactions.AddRange(newInteractions);
			_damages = newDamages;
		}
		public global::System.Collections.Generic.List<global::ZalroTia.HereBeDragons.Data.Combat.InteractionCoordinate> Interactions
		{
			get { return _interactions; }
		}
		public int Damages
		{
			get { return _damages; }
		}
	}
}
