/*
 * Per-object save record: a path plus string-to-string maps grouped by value type (float, string,
 * int, bool, Vector3, Quaternion). JsonUtility writes path and the JsonString_ fields but skips
 * the Dictionary fields, so map contents survive a JSON round trip only through those strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DescribePath
{
	//节点的路径
	public string path;

	public string JsonString_comp_FloatVar_Val;
	public string JsonString_comp_StringVar_Val;
	public string JsonString_comp_IntVar_Val;
	public string JsonString_comp_BoolVar_Val;
	public string JsonString_comp_Vector3Var_Val;
	
	public string JsonString_comp_QuaternionVar_Val;
	
	public  Dictionary<string, string> comp_FloatVar_Val = new Dictionary<string, string>();
	public  Dictionary<string, string> comp_StringVar_Val = new Dictionary<string, string>();
	public  Dictionary<string, string> comp_IntVar_Val = new Dictionary<string, string>();
	public  Dictionary<string, string> comp_BoolVar_Val = new Dictionary<string, string>();

    public Dictionary<string, string> comp_Vector3Var_Val = new Dictionary<string, string>();

    public Dictionary<string, string> comp_QuaternionVar_Val = new Dictionary<string, string>();
}
