/*
 * Marker attribute allowed only on methods; it carries no data, so tagging a method is the whole
 * signal.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class ForPlayMakerCallMethodAttribute : System.Attribute
{
	public ForPlayMakerCallMethodAttribute()
	{
	}
}
