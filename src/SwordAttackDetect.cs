/*
 * Routes each trigger contact of the sword to a handler by what was touched. Enemies are
 * Enemy-layer objects with a Seeker; Item-tagged objects are split into Core items and others;
 * Sword-tagged objects form the last group. The enemy and item handlers fill PlayMaker's shared
 * static EventData and send hitaction to the target's FSM. They then activate the vibration and
 * camera-shake objects, play a sound from AkEventGather and spawn particles through
 * ParticleGenerator. Hitting a sword instead sends the bomb event to its exploding-sword FSM.
 */
using UnityEngine;

public class SwordAttackDetect : MonoBehaviour
{
    readonly string EVENT_ENEMY = "砍到敌人";
    readonly string EVENT_ITEM = "砍到道具";
    readonly string EVENT_SWORD = "砍到剑";
    readonly string EVENT_BOMB = "爆炸";
    readonly string EVENT_HITACTION = "hitaction";

    readonly string NAME_OBJECT = "被砍物体";
    readonly string NAME_AIMPOINT = "轻击特效播放点";

    readonly string LAYER_ENEMY = "Enemy";
    readonly string TAG_ITEM = "Item";
    readonly string TAG_SWORD = "Sword";

    readonly string FSM_BOMBSWORD = "爆炸光剑";
    readonly string DATA_BEHIT = "被砍";
    readonly string FSM_FSM = "FSM";

    [SerializeField] GameObject SpecialEffectsPlayPoint;
    [SerializeField] GameObject Vibrator;
    [SerializeField] GameObject CamShake;
    [SerializeField] ParticleGenerator ParticleGenerator;
    [SerializeField] LayerMask EnemyLayer;
    /// <summary>
    /// Vector3.Scale with (1,0,1) drops the y component, leaving a direction on the XZ plane.
    /// </summary>
    private Vector3 Vector3One = new Vector3(1,0,1);

    void OnTriggerEnter(Collider other)
    {
        // Because the checks are ordered, an Enemy-layer object with a Seeker is handled as an
        // enemy even if it is tagged Item or Sword.
        if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_ENEMY) && other.GetComponent<Seeker>() != null)
        {
            EnemySendEvent(other);
        }
        else if (other.gameObject.tag == TAG_ITEM)
        {
            // Core items go to BossCoreSendEvent, which differs from ItemSendEvent only in the
            // sound index: 44 instead of 27.
            if (other.GetComponent<ObjectIdentity>() != null && other.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Item.Core))
            {
                BossCoreSendEvent(other);
            }
            else
            {
                ItemSendEvent(other);
            }
        }
        else if (other.gameObject.tag == TAG_SWORD)
        {
            SwordSendEvent(other);
        }
    }

    void SwordSendEvent(Collider aim)//砍到剑
    {
        aim.gameObject.FindFSM(FSM_BOMBSWORD).SendEventDYVersion(EVENT_BOMB);
    }

    void ItemSendEvent(Collider aim)//砍到道具
    {
        HutongGames.PlayMaker.Fsm.EventData.StringData = DATA_BEHIT;

        // The FSM lookup is tested first because an item may not carry an FSM with this name.
        if (aim.gameObject.FindFSM(FSM_FSM))
        {
            aim.gameObject.FindFSM(FSM_FSM).SendEventDYVersion(EVENT_HITACTION);
        }

        // The effects start by activating these objects; if an object is already active,
        // SetActive(true) changes nothing.
        Vibrator.SetActive(true);
        CamShake.SetActive(true);

        // Index 27 of AkEventGather is also the sound used for enemy hits.
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[27]);
        ParticleGenerator.generate(aim.gameObject, aim.bounds.center, Quaternion.identity);
        // Const.ScaleTimeHit is called for items and cores but not in EnemySendEvent.
        Const.ScaleTimeHit();
    }

    void BossCoreSendEvent(Collider aim)
    {
        HutongGames.PlayMaker.Fsm.EventData.StringData = DATA_BEHIT;

        if (aim.gameObject.FindFSM(FSM_FSM))
        {
            aim.gameObject.FindFSM( FSM_FSM).SendEventDYVersion(EVENT_HITACTION);
        }

        Vibrator.SetActive(true);
        CamShake.SetActive(true);

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[44]);
        ParticleGenerator.generate(aim.gameObject, aim.bounds.center, Quaternion.identity);
        Const.ScaleTimeHit();
    }

   void EnemySendEvent(Collider aim)//砍到敌人
    {
        // FindEnemy maps the touched collider's object to the enemy object whose FSM receives the
        // event. Const.player travels with the event as GameObjectData.
        GameObject enemyObj = PlayerGlobalVariableAgent.FindEnemy(aim.gameObject);
        HutongGames.PlayMaker.Fsm.EventData.StringData = DATA_BEHIT;
        HutongGames.PlayMaker.Fsm.EventData.GameObjectData = Const.player;

        enemyObj.FindFSM(FSM_FSM).SendEventDYVersion(EVENT_HITACTION);

        Vibrator.SetActive(true);
        CamShake.SetActive(true);

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[27]);
        // Gives the horizontal direction from the player to the hit object.
        Vector3 playerPos = Vector3.Scale(aim.transform.position - Const.player.transform.position, Vector3One);
        RaycastHit hitInfo;
        Vector3 point = Vector3.zero;
        // Casts a ray of at most 1.6 units from the effects point toward the enemy on EnemyLayer,
        // looking for its surface. On a miss, point stays Vector3.zero and is passed to generate
        // as is.
        if (Physics.Raycast(SpecialEffectsPlayPoint.transform.position, playerPos, out hitInfo, 1.6f, EnemyLayer, QueryTriggerInteraction.Ignore))
        {
            point = hitInfo.point;
        }
         ParticleGenerator.generate(aim.gameObject, point, Quaternion.identity);
    }
}
