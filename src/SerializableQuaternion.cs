/*
 * A four-float struct marked Serializable that converts implicitly to and from Quaternion by
 * copying x, y, z and w unchanged; ToString prints them as [x, y, z, w].
 */
using System;
using UnityEngine;

[Serializable] 
public struct SerializableQuaternion
{ 
    public SerializableQuaternion(float rX, float rY, float rZ, float rW)
    { 
        x = rX;
        y = rY;
        z = rZ;
        w = rW;
    }

    public float x;
    public float y;
    public float z;
    public float w;

    public override string ToString()
    { 
        return String.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
    }

    public static implicit operator Quaternion(SerializableQuaternion rValue)
    { 
        return new Quaternion(rValue.x, rValue.y, rValue.z, rValue.w);
    }
    
    public static implicit operator SerializableQuaternion(Quaternion rValue)
    { 
        return new SerializableQuaternion(rValue.x, rValue.y, rValue.z, rValue.w);
    }
}
