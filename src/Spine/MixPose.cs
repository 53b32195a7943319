/*
 * Three mix poses; Setup is 0 and therefore the default value.
 */
namespace Spine {
	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}
}
