namespace Combat {
	public interface ITrackable {
		/// <summary>
		/// Get the current position of the target
		/// </summary>
		UnityEngine.Vector2 getPosition();
		
		/// <summary>
		/// Get whether this trackable is equal to another trackable
		/// </summary>
		bool equals(ITrackable o);
	}

	public interface ITracker : Util.IFreeable {
		ITracker getTracker();

		/// <summary>
		/// Get the current target position to be used by a turret
		/// </summary>
		UnityEngine.Vector2 getTargetPos();

		/// <summary>
		/// Whether this tracker is currently tracking this target
		/// </summary>
		bool isTracking(ITrackable tgt);

		/// <summary>
		/// Whether this tracker is currently tracking the same thing as another tracker
		/// </summary>
		bool isTrackingSame(ITracker o);
	}
}
