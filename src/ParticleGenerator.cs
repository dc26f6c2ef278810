/*
 * Spawns a pooled particle effect matched to the target's ObjectIdentity. It walks up the
 * identity's parent chain until an assigned particle is found, with Identity.Default as the
 * fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleGenerator : MonoBehaviour
{
	[Serializable]
	public struct ParticleAssigner
	{
		public ObjectIdentity.Identity identity;
		public GameObject particle;
	}
	public ParticleAssigner[]	assignedParticles;

	private Dictionary<ObjectIdentity.Identity, GameObject> dictParticles = new Dictionary<ObjectIdentity.Identity, GameObject> ();

	void Awake ()
	{
		dictParticles.Clear ();
		// Add throws on a repeated identity, so each identity may appear only once in
		// assignedParticles.
		foreach (var pair in assignedParticles) {
			dictParticles.Add (pair.identity, pair.particle);
		}
	}
	
	public void generate(GameObject target, Vector3 position = new Vector3 (), Quaternion rotation = new Quaternion())
	{
		if (target == null)
			return;
		
		// A zero position means "use this object's position", so the world origin itself cannot be
		// requested.
		if (position == Vector3.zero) {
			position = transform.position;
		}

		ObjectIdentity.Identity identity = ObjectIdentity.Identity.Default;

		ObjectIdentity comp = target.GetComponent<ObjectIdentity>();
		if (comp != null) {
			identity = comp.identity;
		}

		while (identity != null) {
			if (dictParticles.ContainsKey (identity)) {
				break;
			}
			identity = identity.parent;
		}

		// If neither the identity nor any parent is assigned, Default is used, so Default must be
		// in assignedParticles or the lookup below throws.
		if (identity == null) {
			identity = ObjectIdentity.Identity.Default;
		}

		GameObject particle = dictParticles [identity];
		if (particle == null)
			return;

		GameObject go = Const.getPool (particle).FastInstantiate (position, rotation, null);
	}
}
