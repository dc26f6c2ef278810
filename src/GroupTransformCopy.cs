/*
 * Holds inspector settings: a destination object, a parent transform, an index of 16 and a name
 * prefix; the name suffix is fixed.
 */
using UnityEngine;
using Quiet.Math;

public class GroupTransformCopy : MonoBehaviour {
    public GameObject destination;      //组合的父节点
    public Transform parent;
    public int index = 16;
    public string name_front = "蓝色幻影块_中间 (";        //新物体的名字格式
    string name_back = ")";
	// Use this for initialization
	void Start () {
		
	}

    public void Copy()
    {
        // Enumerating a Transform yields only its direct children.
        foreach(Transform item in transform)
        {
        }
    }
}
