using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LogicCondition : Object {
    public enum ConditionOperator {
        Equals = 1,
        GreaterThan = 2,
        LessThan = 3,
        StartsWith = 11,
        Contains = 12,
        EndsWith = 13
    }

    public enum ConditionRelation {
        And = 0,
        Or = 1,
        Not = 2
    }

    public GameObject srcObject;
    public MonoBehaviour srcBehavior;
    public string srcProperty;
    public bool NotOp;

    public ConditionOperator op;

    public bool useVariable;

    public GameObject dstObject;
    public MonoBehaviour dstBehavior;
    public string dstProperty;

    public bool boolValue;
    public int intValue;
    public float floatValue;
    public string stringValue;

    private System.Type propertyType;

    public bool evaluate() {
        var result = true;

        return result;
    }

    /// <summary>
    /// Logical AND that stops at the first false. An empty list yields true.
    /// </summary>
    public static bool evaluateGroup(List<LogicCondition> conditions) {
        var result = true;

        foreach (var item in conditions) {
            if (!item.evaluate ()) {
                result = false;
                break;
            }
        }

        return result;
    }
}
