/*
 * Classifies whatever an arrow's trigger touches and reports it to the arrow's PlayMaker FSM.
 * Start resolves the enemy layer index and an obstacle mask once. OnTriggerEnter then tests enemy,
 * item, sword and obstacle in that order, and the first match stores the touched object in the
 * FSM's hit-object variable and sends that case's event; anything matching none is ignored.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ArrowFlyDetect : MonoBehaviour
{
    [SerializeField] private PlayMakerFSM ArrowFlyFSM;
    private LayerMask obstacleLayer;      //障碍物layer
    private int layerEnemy;               //敌人layer
    private readonly string LAYER_ENEMY = "Enemy";
    private readonly string LAYER_IGNORE = "Ignore Raycast";
    private readonly string LAYER_DEFAULT = "Default";
    private readonly string LAYER_INTERACTIVE = "Interactive";
    private readonly string LAYER_YELLOWBLOCK = "YellowBlock";
    private readonly string NAME_BEHITOBJECT = "被射物体";
    private readonly string TAG_ITEM = "Item";
    private readonly string TAG_SWORD = "Sword";
    private readonly string TAG_SWORDCOLLIDER = "SwordCollider";
    private readonly string EVENT_ENEMY = "射到敌人";
    private readonly string EVENT_ITEM = "射到道具";
    private readonly string EVENT_SWORD = "射到剑";
    private readonly string EVENT_OBSTACLE = "射到障碍物";

    private void Start()
    {
        layerEnemy = LayerMask.NameToLayer(this.LAYER_ENEMY);
        string[] layerNames = { LAYER_IGNORE, LAYER_DEFAULT,LAYER_INTERACTIVE,LAYER_YELLOWBLOCK };
        obstacleLayer = LayerMask.GetMask(layerNames);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Being on the Enemy layer is not enough: without a Seeker component the object falls
        // through to the tag and obstacle tests.
        if (other.gameObject.layer == layerEnemy && other.GetComponent<Seeker>() != null)
        {
            Debug.Log("射到敌人");
            ArrowFlyFSM.FsmVariables.GetFsmGameObject(NAME_BEHITOBJECT).Value = other.gameObject;
            ArrowFlyFSM.SendEvent(EVENT_ENEMY);
        }
        else if (other.gameObject.tag == TAG_ITEM)
        {
            Debug.Log("射到道具");
            ArrowFlyFSM.FsmVariables.GetFsmGameObject(NAME_BEHITOBJECT).Value = other.gameObject;
            ArrowFlyFSM.SendEvent(EVENT_ITEM);
        }
        else if (other.gameObject.tag == TAG_SWORD)
        {
            Debug.Log("射到剑");
            ArrowFlyFSM.FsmVariables.GetFsmGameObject(NAME_BEHITOBJECT).Value = other.gameObject;
            ArrowFlyFSM.SendEvent(EVENT_SWORD);
        }
        else if (obstacleLayer.ContainsLayer(other.gameObject.layer) && !other.isTrigger && other.gameObject.tag != TAG_SWORDCOLLIDER)
        {
            Debug.Log("射到障碍物");
            // The variable is set before the event so the state the event enters already sees the
            // hit object.
            ArrowFlyFSM.FsmVariables.GetFsmGameObject(NAME_BEHITOBJECT).Value = other.gameObject;
            ArrowFlyFSM.SendEvent(EVENT_OBSTACLE);
        }
    }
}
