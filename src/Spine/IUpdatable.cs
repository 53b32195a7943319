namespace Spine {
	/// <summary>
	/// IConstraint extends this contract and adds Order.
	/// </summary>
	public interface IUpdatable {
		/// <summary>Applies the constraint to the constrained bones.</summary>
		void Update ();
	}
}
