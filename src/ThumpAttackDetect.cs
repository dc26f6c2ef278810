/*
 * Handles a heavy ground strike and its hits. After each enable, Update waits until the player is
 * grounded and AttackState is not 6, then casts a ray down up to 0.7 units from
 * ThumpOriginalPoint. On a hit it spawns the impact particle there, turns on the vibrator and
 * stops checking. The trigger routes anything it touches by layer and tag to the enemy, boss-core,
 * item or sword handler. These set PlayMaker event data, activate the feedback objects and spawn
 * particles.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ThumpAttackDetect : MonoBehaviour
{
    #region Params

    #region Vars

    [SerializeField]
    private GameObject ThumpParticle;
    [SerializeField]
    private GameObject ThumpOriginalPoint;
    [SerializeField]
    private GameObject SpecialEffectsPlayPoint;//人物身边的特效播放点，类似RollParticle播放点作用
    [SerializeField]
    private GameObject Vibrator;
    [SerializeField]
    private GameObject ValidVibrator;
    [SerializeField]
    private GameObject CamShake;
    [SerializeField]
    private ParticleGenerator ParticleGenerator;

    #endregion

    #region Layers

    [SerializeField]
    private LayerMask EnemyLayer;
    [SerializeField]
    private LayerMask DefaultLayer;

    #endregion

    /// <summary>
    /// A (1,0,1) scale that flattens a vector onto the horizontal plane.
    /// </summary>
    private Vector3 Vector3One = new Vector3(1, 0, 1);

    #region Strings

    private readonly string EVENT_ENEMY = "砍到敌人";
    private readonly string EVENT_ITEM = "砍到道具";
    private readonly string EVENT_SWORD = "砍到剑";
    private readonly string EVENT_BOMB = "爆炸";
    private readonly string EVENT_HITACTION = "hitaction";
    private readonly string NAME_OBJECT = "被砍物体";
    private readonly string NAME_AIMPOINT = "轻击特效播放点";
    private readonly string LAYER_ENEMY = "Enemy";
    private readonly string TAG_ITEM = "Item";
    private readonly string TAG_SWORD = "Sword";
    private readonly string FSM_BOMBSWORD = "爆炸光剑";
    private readonly string DATA_BEHIT = "被重击";
    private readonly string FSM_FSM = "FSM";
    private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");

    #endregion

    #endregion

    #region Events

    /// <summary>
    /// Latches after the first ground impact, so the particle and vibration happen once per enable;
    /// OnEnable resets it.
    /// </summary>
    private bool mHasEnd;
    void OnEnable()
    {
        mHasEnd = false;
    }

    void Update()
    {
        if (mHasEnd)
            return;
        if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.05f) &&
            Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_ATTACKSTATE) != 6)
        {
            RaycastHit hit;
            Vector3 AimPoint = Vector3.zero;
            // Ignores triggers and hits only DefaultLayer; if nothing lies within 0.7 units, the
            // check repeats next frame.
            if (Physics.Raycast(ThumpOriginalPoint.transform.position, -Vector3.up, out hit, 0.7f, DefaultLayer, QueryTriggerInteraction.Ignore))
            {
                AimPoint = hit.point;
                Const.getPool(ThumpParticle).FastInstantiate(AimPoint, Quaternion.identity, null);
                Vibrator.SetActive(true);
                mHasEnd = true;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Checked in order: the enemy layer with a Seeker component, then the Item tag, then the
        // Sword tag; anything matching none is ignored.
        if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_ENEMY) && other.GetComponent<Seeker>() != null)
        {
            EnemySendEvent(other);
        }
        else if (other.gameObject.tag == TAG_ITEM)
        {
            // Items whose ObjectIdentity type is the Core item go to the boss-core handler, which
            // differs from the item handler only in passing AkEventGather entry 44 instead of 27.
            if (other.GetComponent<ObjectIdentity>() != null && other.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Item.Core))
                BossCoreSendEvent(other);
            else
                ItemSendEvent(other);
        }
        else if (other.gameObject.tag == TAG_SWORD)
        {
            SwordSendEvent(other);
        }
    }

    #endregion

    #region Local

    private void SwordSendEvent(Collider aim)
    {
        aim.gameObject.FindFSM(FSM_BOMBSWORD).SendEventDYVersion(EVENT_BOMB);
    }

    private void ItemSendEvent(Collider aim)
    {
        // Fsm.EventData is static shared data, so StringData is set before the event is sent for
        // the receiving FSM to read it.
        Fsm.EventData.StringData = DATA_BEHIT;
        // Items without an FSM named FSM still get the vibration, camera shake, particles and time
        // scaling.
        if (aim.gameObject.FindFSM(FSM_FSM))
        {
            aim.gameObject.FindFSM(FSM_FSM).SendEventDYVersion(EVENT_HITACTION);
        }
        ValidVibrator.SetActive(true);
        CamShake.SetActive(true);
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[27]);
        ParticleGenerator.generate(aim.gameObject, aim.bounds.center, Quaternion.identity);
        Const.ScaleTimeHit();
    }

    private void BossCoreSendEvent(Collider aim)
    {
        Fsm.EventData.StringData = DATA_BEHIT;
        if (aim.gameObject.FindFSM(FSM_FSM))
        {
            aim.gameObject.FindFSM(FSM_FSM).SendEventDYVersion(EVENT_HITACTION);
        }
        ValidVibrator.SetActive(true);
        CamShake.SetActive(true);
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[44]);
        ParticleGenerator.generate(aim.gameObject, aim.bounds.center, Quaternion.identity);
        Const.ScaleTimeHit();
    }

    private void EnemySendEvent(Collider aim)
    {
        // Unlike the item path, this one also passes the player as GameObjectData and does not
        // call ScaleTimeHit.
        GameObject enemy = PlayerGlobalVariableAgent.FindEnemy(aim.gameObject);
        Fsm.EventData.StringData = DATA_BEHIT;
        Fsm.EventData.GameObjectData = Const.player;
        enemy.FindFSM(FSM_FSM).SendEventDYVersion(EVENT_HITACTION);
        ValidVibrator.SetActive(true);
        CamShake.SetActive(true);
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[27]);
        // The player-to-enemy offset is flattened so the ray is horizontal; e.g. an offset of
        // (2,1,0) becomes (2,0,0).
        Vector3 AimVector = Vector3.Scale(aim.transform.position - Const.player.transform.position, Vector3One);
        RaycastHit hit;
        Vector3 AimPoint = Vector3.zero;
        // If no enemy collider lies within 1.6 units along the ray, AimPoint stays Vector3.zero
        // and the particle is generated there.
        if (Physics.Raycast(SpecialEffectsPlayPoint.transform.position, AimVector, out hit, 1.6f, EnemyLayer, QueryTriggerInteraction.Ignore))
        {
            AimPoint = hit.point;
        }
        ParticleGenerator.generate(aim.gameObject, AimPoint, Quaternion.identity);
    }

    #endregion
}
