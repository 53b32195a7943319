/*
 * A constraint is updatable and also exposes an integer Order value.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
