/*
 * Lets code fetch a renderer-specific object without knowing its concrete type.
 */
using System; namespace Spine {
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
