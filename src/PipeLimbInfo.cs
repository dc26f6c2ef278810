/*
 * Immutable bone record: a length plus two local-space directions that the constructor normalizes;
 * a zero vector stays zero.
 */
using UnityEngine;

public struct PipeLimbInfo
{
	public PipeLimbInfo(float boneLength, Vector3 toEndDirLocal, Vector3 toBodyDirLocal) : this()
	{
		this.boneLength = boneLength;
		this.toBodyDirLocal = toBodyDirLocal.normalized;
		this.toEndDirLocal = toEndDirLocal.normalized;
	}
	public float boneLength { get; private set; }
	public Vector3 toBodyDirLocal { get; private set; }
	public Vector3 toEndDirLocal { get; private set; }
}
