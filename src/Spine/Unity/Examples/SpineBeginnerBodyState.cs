/*
 * Idle, Running and Jumping body states; Idle is the zero default.
 */
namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState { Idle, Running, Jumping }
}
