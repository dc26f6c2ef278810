/*
 * Component holding a list of conditions that must all hold; the set passes when the list is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogicConditionSet : MonoBehaviour {
    public List<LogicCondition> conditions = new List<LogicCondition>();

    public bool evaluate() {
        return LogicCondition.evaluateGroup(conditions);
    }
}
