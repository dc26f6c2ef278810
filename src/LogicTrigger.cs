using UnityEngine;



[System.Serializable]
public class LogicTrigger : LogicEntity {
    public LogicEvent OnEnter = new LogicEvent();
    public LogicEvent OnExit = new LogicEvent();

    // Use this for initialization
    void Start () {
	    
	}

    // Update is called once per frame
    void Update () {
	
	}
}
