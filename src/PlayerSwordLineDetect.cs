/*
 * Each frame, picks the nearest active sword within 5.05 units of this object from the player's
 * shared FastenSwordGather list. It then stretches a line and a particle strip from LinePosition
 * to that sword. When the player sword is inactive or no sword is in range, both line ends
 * collapse onto LinePosition and particle emission drops to zero. OnEnable caches the particle
 * modules that Update and OnDisable write to, so it must run before them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSwordLineDetect : MonoBehaviour {

    /// <summary>
    /// Holds the sword chosen by the last FindClosedSword call; enabling and disabling reset it to
    /// null.
    /// </summary>
    [HideInInspector]
    public GameObject ClosedSword;
    [SerializeField] LineRenderer SwordLine;
    [SerializeField] Transform LinePosition;
    [SerializeField] GameObject PlayerSword;

    [SerializeField] GameObject LineParticalSwitch;
    ParticleSystem LineParticalSystem;
    ParticleSystem.EmissionModule mEmission;
    ParticleSystem.ShapeModule mShape;

    void OnEnable()
    {
        ClosedSword = null;
        // GetComponentInChildren also checks LineParticalSwitch itself. Unity's module structs
        // write through to the particle system, so the cached copies stay usable.
        LineParticalSystem = LineParticalSwitch.GetComponentInChildren<ParticleSystem>();
        mEmission = LineParticalSystem.emission;
        mShape = LineParticalSystem.shape;
    }

    void OnDisable()
    {
        ClosedSword = null;
        mEmission.rateOverTime = 0;
        SwordLine.SetPosition(0, LinePosition.position);
        SwordLine.SetPosition(1, LinePosition.position);
    }

    void Start()
    {

    }

    void Update () {

        // Putting both line ends on LinePosition hides the line without disabling the
        // LineRenderer.
        if (!PlayerSword.activeInHierarchy) {
            mEmission.rateOverTime = 0;
            SwordLine.SetPosition(0, LinePosition.position);
            SwordLine.SetPosition(1, LinePosition.position);
            return;
        }
        //收集玩家可调用的剑
        FindClosedSword ( Const.playerGlobalVariableAgent.FastenSwordGather );

        if ( ClosedSword == null )
        {
            mEmission.rateOverTime = 0;
            SwordLine.SetPosition(0, LinePosition.position);
            SwordLine.SetPosition(1, LinePosition.position);
        }
        else {
            // Elsewhere in this class the effect is hidden by a zero emission rate, not by
            // deactivating this object.
            LineParticalSwitch.SetActive(true);

            //开关zhongxing
            LineParticalSwitch.transform.position = Vector3.Lerp(LinePosition.position, ClosedSword.transform.position, 0.5f);

            //开关朝向
            Vector3 dir = ClosedSword.transform.position - LinePosition.position;
            Quaternion rotation = Quaternion.LookRotation(dir);
            LineParticalSwitch.transform.rotation = rotation;

            //控制粒子特效大小与数量
            float distance = Vector3.Distance(LinePosition.position, ClosedSword.transform.position) / 2;
            mShape.radius = distance;
            mEmission.rateOverTime = distance * 4;
            

            //显示直线
            SwordLine.SetPosition(0, LinePosition.position);
            SwordLine.SetPosition(1, ClosedSword.transform.position);

            //连线渐变
            float d2 = Vector3.Distance(LinePosition.position, ClosedSword.transform.position);
            // Width shrinks linearly with distance: 0 units gives 0.04, 2.525 gives 0.025 and 5.05
            // gives 0.01.
            SwordLine.widthMultiplier = 0.01f + (1 - d2 / 5.05f) * 0.03f;
        }
    }

    /// <summary>
    /// Linear scan that keeps the closest entry that is non-null and active in the hierarchy.
    /// Because the test is &lt;=, a later entry at an equal distance replaces an earlier one.
    /// Returns null for an empty list or when nothing is in range, and also writes ClosedSword,
    /// which Update reads.
    /// </summary>
    GameObject FindClosedSword(List<GameObject> SwordGather)
    {
        float DistanceLittle = 5.05f;
        GameObject SwordGameObject = null;

        for (int i=0;i< SwordGather.Count;i++)
        {
            if (SwordGather[i] != null && SwordGather[i].gameObject.activeInHierarchy)
            {
                float Distance = Vector3.Distance(SwordGather[i].transform.position, transform.position);
                if (Distance <= DistanceLittle)
                {
                    SwordGameObject = SwordGather[i].transform.gameObject;
                    DistanceLittle = Distance;
                }
            }
        }
        ClosedSword = SwordGameObject;
        return ClosedSword;
    }
}
