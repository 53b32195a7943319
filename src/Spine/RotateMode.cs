/*
 * Three rotate modes, numbered 0 to 2; Tangent is the default.
 */
namespace Spine {
	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
