/*
 * Plays SwordExplode through the player agent each time this object is enabled, then reacts to
 * what its trigger touches. Enemies and Item-tagged objects get a pooled BombParticle at their
 * bounds centre, vibration, camera shake and a hitaction event carrying the DATA_BEBOMB string.
 * Sword-tagged objects instead get the bomb event, sent to the FSM named FSM_BOMBSWORD on a
 * sibling named SwordDetect.
 */
using UnityEngine;

public class SwordHaloDetect : MonoBehaviour {

    [SerializeField] GameObject BombParticle;
    [SerializeField] GameObject Vibrator;
    [SerializeField] GameObject CamShake;
    [SerializeField] AkEvent SwordExplode;

    readonly string LAYER_ENEMY = "Enemy";
    readonly string TAG_ITEM = "Item";
    readonly string TAG_SWORDCOLLIDER = "SwordCollider";
    readonly string TAG_SWORD = "Sword";
    readonly string NAME_SWORDDETECT = "SwordDetect";

    readonly string DATA_BEBOMB = "被炸";
    readonly string FSM_FSM = "FSM";
    readonly string FSM_BOMBSWORD = "爆炸光剑";
    readonly string EVENT_BOMB = "爆炸";
    readonly string EVENT_HITACTION = "hitaction";
 
    void OnEnable()
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(SwordExplode);
    }

    void OnTriggerEnter(Collider other)
    {
        // The enemy check comes first, so Enemy-layer objects with a Seeker never reach the tag
        // branches.
        if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_ENEMY) && other.GetComponent<Seeker>() != null)
        {
            GameObject enemyObj = PlayerGlobalVariableAgent.FindEnemy(other.gameObject);

            Vibrator.SetActive(true);
            CamShake.SetActive(true);
            Const.getPool(BombParticle).FastInstantiate(other.bounds.center, Quaternion.identity, null);
            // EventData is static and shared, so it is set just before the send; the item branch
            // sets only StringData.
            HutongGames.PlayMaker.Fsm.EventData.StringData = DATA_BEBOMB;
            HutongGames.PlayMaker.Fsm.EventData.GameObjectData = Const.player;
            enemyObj.FindFSM(FSM_FSM).SendEventDYVersion(EVENT_HITACTION);
        }
        else if (other.gameObject.tag == TAG_ITEM)
        {
            Vibrator.SetActive(true);
            CamShake.SetActive(true);
            Const.getPool(BombParticle).FastInstantiate(other.bounds.center, Quaternion.identity, null);
            HutongGames.PlayMaker.Fsm.EventData.StringData = DATA_BEBOMB;

            if (other.gameObject.FindFSM(FSM_FSM))
            {
                other.gameObject.FindFSM(FSM_FSM).SendEventDYVersion( EVENT_HITACTION);
            }
        }

        else if (other.gameObject.tag == TAG_SWORD)
        {
            // This chain needs the collider's parent to have a child named by NAME_SWORDDETECT,
            // and that child to carry the FSM named by FSM_BOMBSWORD.
            other.transform.parent.Find( NAME_SWORDDETECT).gameObject.FindFSM( FSM_BOMBSWORD).SendEventDYVersion(EVENT_BOMB);
        }
    }
}
