using UnityEngine;

/// <summary>
/// Something a rider can mount: where to board, its doors, and the hooks around riding up and down.
/// </summary>
public interface IMountable
{
	Transform Transform { get; }

	IRideable Rider { get; set; }

	DoorOfMountable[] Doors { get; }

	Transform GetMountPoint();

	DoorOfMountable GetDoor();

	bool CanRideDown();

	bool CanRideUp(Vector3 position, string selectedGroup = null);

	void DoBeforeWaitForRidingUp();

	void DoAfterWaitForRidingUp();

	void DoBeforeWaitForRidingDown();

	void DoAfterWaitForRidingDown();

	void Notify(string eventName);
}
