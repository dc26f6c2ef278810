/*
 * Runs in edit mode as well as play mode. Each time it is enabled, it collects every LogicEntity
 * component on its GameObject. fireEvent then sets each entity's sender to this GameObject and
 * invokes the entity's UnityEvent for the event type. OnEnter and OnExit reach only LogicTriggers.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[System.Serializable]
public class LogicDriver : MonoBehaviour {
    public enum EventType {
        None = 0,
        OnEnable = 1,
        OnDisable = 2,
        OnUpdate = 3,

        OnEnter = 11,
        OnExit = 12
    }

    [SerializeField]
    private List<LogicEntity> entities;

    void OnEnable () {
        initAllEntities();
    }

    void Start () {
		
	}

    private void initAllEntities() {
        // Rebuilt on every enable, replacing the serialized list; GetComponents also returns
        // LogicTrigger subclasses.
        entities = new List<LogicEntity>(GetComponents<LogicEntity>());

        foreach (var entity in entities) {
        }
    }

    /// <summary>
    /// Adds a new LogicTrigger component and appends it, so it receives events before the next
    /// rebuild.
    /// </summary>
    public LogicEntity addEntity() {
        var trigger = gameObject.AddComponent<LogicTrigger>();
        entities.Add (trigger);
        return trigger;
    }

    /// <summary>
    /// Maps an int to EventType by value, so 11 means OnEnter; a value outside the enum reaches the
    /// default case and invokes nothing.
    /// </summary>
    public void fireEventNum(int evtNum) {
        fireEvent((EventType)evtNum);
    }

    public void fireEvent(EventType eventType) {
        foreach (var entity in entities) {
            // sender is set on every entity, even those the event doesn't reach.
            entity.sender = gameObject;

            switch (eventType) {
                case EventType.OnEnable: 
                    entity.OnEnable.Invoke();
                    break;
                case EventType.OnDisable:
                    entity.OnDisable.Invoke();
                    break;
                case EventType.OnUpdate:
                    entity.OnUpdate.Invoke();
                    break;
                // OnEnter and OnExit reach only the LogicTriggers among the entities.
                case EventType.OnEnter:
                    (entity as LogicTrigger)?.OnEnter.Invoke();
                    break;
                case EventType.OnExit:
                    (entity as LogicTrigger)?.OnExit.Invoke();
                    break;
                default: break;
            }
        }
    }

    void Update () {
		
	}
}
