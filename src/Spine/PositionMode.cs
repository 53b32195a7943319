/*
 * Two position modes; Fixed is 0, the default, and Percent is 1.
 */
namespace Spine {
	public enum PositionMode {
		Fixed, Percent
	}
}
