/*
 * LogicEvent is a parameterless UnityEvent marked serializable so its listeners can be set in the
 * Inspector. LogicEntity carries three such events that LogicDriver fires, and requires a
 * LogicDriver on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public class LogicEvent : UnityEvent {
    public LogicEvent() {
        
    }
}

[RequireComponent(typeof(LogicDriver))]
[System.Serializable]
public class LogicEntity : MonoBehaviour {
    public string logicName;

    /// <summary>
    /// These are fields, not methods, so Unity doesn't call them as messages; they fire only
    /// through LogicDriver.fireEvent.
    /// </summary>
    public LogicEvent OnEnable = new LogicEvent();
    public LogicEvent OnDisable = new LogicEvent();
    public LogicEvent OnUpdate = new LogicEvent();

    [HideInInspector]
    public LogicDriver driver;
    public List<LogicEntity> linkedEntities = new List<LogicEntity>();

    /// <summary>
    /// LogicDriver.fireEvent sets this to its own GameObject before each dispatch.
    /// </summary>
    public Object sender
    {
        get;
        set;
    }

    public Object receiver {
        get;
        set;
    }

    // Use this for initialization
    void Start () {
	    
	}

    // Update is called once per frame
    void Update () {
	
	}
}
