using UnityEngine;

/// <summary>
/// A rider of an IMountable: told to get off, and told of the mount's events ("startMoving",
/// "stopMoving", "standUp").
/// </summary>
public interface IRideable
{
	Transform Transform { get; }

	void RideDown();

	void DoOnEvent(string eventName);
}
