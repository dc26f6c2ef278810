/*
 * Field-only attribute with an optional Description; SaveGame.AlreadySaved carries it.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field)]
public sealed class DataStoreSaveAttribute : Attribute
{
	public DataStoreSaveAttribute()
	{

	}
	public string Description
	{
		get;
		set;
	}
}
