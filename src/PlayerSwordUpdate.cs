/*
 * Each late frame places the sword on one anchor: PlayerSwordAim while FloatAir is false, or the
 * floating aim picked by AimIndex while FloatAir is true. On a frame where FloatAir has changed,
 * it spawns the particle prefab at both anchors as children of the sword. When FloatAir turns true
 * it handles entry 39 of the global agent's event list; when it turns false it stops that entry
 * and handles entry 40.
 */
using UnityEngine;
public class PlayerSwordUpdate : MonoBehaviour
{
    [Header("光剑产生消失粒子")]
    public GameObject ParticlePrefab;

    public Transform PlayerSwordAim;
    public Transform[] PlayerSwordFloatAims;

    public bool FloatAir;
    /// <summary>
    /// Index into PlayerSwordFloatAims. It must be in range while FloatAir is true and on any frame
    /// FloatAir flips, because both particle spawns read it.
    /// </summary>
    public int AimIndex;

    /// <summary>
    /// FloatAir as of the previous LateUpdate. Both start false in Start, so no particles spawn
    /// until FloatAir actually changes.
    /// </summary>
    bool mLastFloatAir;


    public Transform PlayerRightHand;
    public Transform FloatPoint;
    // Use this for initialization
    void Start()
    {
        FloatAir = false;
        mLastFloatAir = false;
    }
    void LateUpdate()
    {
        if (FloatAir)
        {
            transform.position = PlayerSwordFloatAims[AimIndex].position;
            transform.rotation = PlayerSwordFloatAims[AimIndex].rotation;
        }
        else if (!FloatAir)
        {
            transform.position = PlayerSwordAim.position;
            transform.rotation = PlayerSwordAim.rotation;
        }

        if (mLastFloatAir != FloatAir)
        {
            Instantiate(ParticlePrefab, PlayerSwordAim.position, PlayerSwordAim.rotation,transform);
            Instantiate(ParticlePrefab, PlayerSwordFloatAims[AimIndex].position, PlayerSwordFloatAims[AimIndex].rotation, transform);

            if (FloatAir == true)
            {   //产生剑
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[39]);
            }
            else
            {
                Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[39]);
                //消失剑
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[40]);

            }
        }
        mLastFloatAir = FloatAir;
    }
}
