namespace Spine.Unity.Playables {
	/// <summary>
	/// Subscribe to fire when spine event keys are encountered in the timeline. Register to SpineMixer.EventReceived static handler.
	/// </summary>
	public delegate void SpineEventDelegate (Event e);
}
