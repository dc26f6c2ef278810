/*
 * Chooses which PhysicsChecker subclass to build: from a data component by its Type, or a box
 * straight from a BoxCollider. Null data, or a Type outside the two cases, yields null.
 */
using UnityEngine;

public static class PhysicsCheckerFactory
{
	public static PhysicsChecker Create(PhysicsCheckerData data)
	{
		if(data == null)
		{
			return null;
		}
		switch(data.Type)
		{
		case PhysicsCheckerData.CheckerType.Shpere:
			return new SphereChecker(data);
		case PhysicsCheckerData.CheckerType.Box:
			return new BoxChecker(data);
		}
		return null;
	}
	public static PhysicsChecker Create(BoxCollider boxCollider, int layermask = Physics.DefaultRaycastLayers)
	{
		return new BoxChecker(boxCollider, layermask);
	}
}
