using System;
using UnityEngine;

/// <summary>
/// Vector3 copy with public fields that converts both ways implicitly, for serializers that
/// reject UnityEngine.Vector3.
/// </summary>
[Serializable] 
public struct SerializableVector3
{ 
    public SerializableVector3(float rX, float rY, float rZ)
    { 
        x = rX;
        y = rY;
        z = rZ;
    }

    public float x;
    public float y;
    public float z;

    public override string ToString()
    { 
        return String.Format("[{0}, {1}, {2}]", x, y, z);
    }

    public static implicit operator Vector3(SerializableVector3 rValue)
    { 
        return new Vector3(rValue.x, rValue.y, rValue.z);
    }
    
    public static implicit operator SerializableVector3(Vector3 rValue)
    { 
        return new SerializableVector3(rValue.x, rValue.y, rValue.z);
    }
}
