/*
 * Serializable condition that reads a member from a source object by reflection. It compares that
 * value with another reflected member, or with a literal field chosen by the source value's type.
 * evaluateGroup combines a list of conditions with AND and stops at the first failure.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LogicCondition : Object {
    /// <summary>
    /// Equals, GreaterThan and LessThan compare numerically where possible; the other three always
    /// compare the text forms.
    /// </summary>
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

    /// <summary>
    /// Compares the source property (a field or property of srcBehavior, or of srcObject) with the
    /// destination property when useVariable is set, else with the value field of its type; NotOp
    /// inverts the answer.
    /// </summary>
    public bool evaluate() {
        object src = readProperty(srcObject, srcBehavior, srcProperty);
        // A null source reads as string, so the literal compared against it is stringValue.
        propertyType = src != null ? src.GetType() : typeof(string);
        object dst = useVariable ? readProperty(dstObject, dstBehavior, dstProperty)
            : propertyType == typeof(bool) ? boolValue
            : propertyType == typeof(float) || propertyType == typeof(double) ? floatValue
            : propertyType == typeof(int) || propertyType.IsEnum ? (object)intValue
            : stringValue;
        // Bools and numbers count as numeric, and bools convert to 0 or 1. For example, int 3
        // Equals intValue 3 compares 3.0 with 3.0 and gives true, and float 2.5 GreaterThan
        // floatValue 2 gives true.
        bool numeric = src is System.IConvertible && !(src is string) && dst is System.IConvertible && !(dst is string);
        // A null side becomes the empty string for the text comparisons.
        string srcText = src != null ? src.ToString() : string.Empty, dstText = dst != null ? dst.ToString() : string.Empty;
        bool result;
        switch (op) {
            case ConditionOperator.Equals: result = numeric ? System.Convert.ToDouble(src) == System.Convert.ToDouble(dst) : srcText == dstText; break;
            // GreaterThan and LessThan give false when either side is non-numeric, and NotOp then
            // turns that into true.
            case ConditionOperator.GreaterThan: result = numeric && System.Convert.ToDouble(src) > System.Convert.ToDouble(dst); break;
            case ConditionOperator.LessThan: result = numeric && System.Convert.ToDouble(src) < System.Convert.ToDouble(dst); break;
            case ConditionOperator.StartsWith: result = srcText.StartsWith(dstText); break;
            case ConditionOperator.Contains: result = srcText.Contains(dstText); break;
            case ConditionOperator.EndsWith: result = srcText.EndsWith(dstText); break;
            default: result = false; break;
        }
        return NotOp ? !result : result;
    }

    /// <summary>
    /// behaviour wins over go. At each level of the type chain a field is tried before a property;
    /// walking up BaseType is needed because GetField and GetProperty with NonPublic don't return
    /// private members declared on base classes. Returns null when the target or name is missing or
    /// nothing matches.
    /// </summary>
    private static object readProperty(GameObject go, MonoBehaviour behaviour, string name) {
        object target = behaviour != null ? (object)behaviour : go;
        if (target == null || string.IsNullOrEmpty(name)) return null;
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        for (var t = target.GetType(); t != null; t = t.BaseType) {
            var field = t.GetField(name, flags);
            if (field != null) return field.GetValue(target);
            var property = t.GetProperty(name, flags);
            if (property != null) return property.GetValue(target, null);
        }
        return null;
    }

    /// <summary>
    /// An empty list gives true.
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
