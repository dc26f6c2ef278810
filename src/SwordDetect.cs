/*
 * On start, and on every later enable, runs the detect detector from detSet; on a hit it places
 * SwordTrail just above the hit point and shows it. Every frame, AdsorbSphere is scaled by its
 * distance to the player. A Sword-tagged object entering the trigger is stored in SwordFSM, and
 * SwordFSM is then sent the EVENT_DESTRUCT event.
 */
using UnityEngine;

public class SwordDetect : MonoBehaviour {

    [SerializeField] PlayMakerFSM SwordFSM;
    [SerializeField] DetectorSet detSet;
    [SerializeField] GameObject SwordTrail;
    [SerializeField] Transform AdsorbSphere;//伸缩的球

    [SerializeField] AnimationCurve AdsorbCurve;//伸缩通道
    [SerializeField] float MinDistance;//接近衬底距离
    [SerializeField] float MaxDistance;//最远衬底距离
    [SerializeField] float MaxScale;//球体大小
    Vector3 MaxVector3; 
    Vector3 MinVector3; 

    readonly string EVENT_DESTRUCT = "自毁";

    readonly string NAME_BOMBSWORD = "被爆光剑"; 
    readonly string NAME_SWORDDETECT = "SwordDetect";

    readonly string TAG_SWORD = "Sword";
    readonly string TAG_SWORDCOLLIDER = "SwordCollider";
    readonly int SwordTag = DetectorSet.StringToHash("detect");

    /// <summary>
    /// OnEnable runs before Start on the first enable. This flag makes that first detection happen
    /// once, in Start, while later enables repeat it.
    /// </summary>
    bool mHasInitialize;

    void Start()
    {
        MaxVector3 = new Vector3(MaxScale, MaxScale, MaxScale);
        MinVector3 = new Vector3(0.1f, 0.1f, 0.1f);

        if (detSet.getDetector(SwordTag).detect(true))
        {
            Vector3 point = detSet.getDetector(SwordTag).hitInfo.point;
            // Raises the trail 0.05 units along this object's up axis, off the hit point.
            SwordTrail.transform.position = point + transform.up * 0.05f;
            SwordTrail.SetActive(true);
        }
        mHasInitialize = true;
    }

    void OnEnable()
    {
        if (mHasInitialize) if (detSet.getDetector(SwordTag).detect(true))
        {
            Vector3 point = detSet.getDetector(SwordTag).hitInfo.point;
            SwordTrail.transform.position = point + transform.up * 0.05f;
            SwordTrail.SetActive(true);
        }
    }

    void Update()
    {
        // The curve is sampled at distance / MaxDistance, not over the MinDistance–MaxDistance
        // span, so its input runs from MinDistance/MaxDistance up to 1. Example with MinDistance 1
        // and MaxDistance 5: at 0.5 units the scale is 0.1; at 6 units it is MaxScale; at 2.5
        // units the curve is sampled at 0.5.
        float targetdis = Vector3.Distance(AdsorbSphere.position, Const.player.transform.position);
        if (targetdis <= MinDistance)
        {
            AdsorbSphere.localScale = MinVector3;
        }
        else if (targetdis >= MaxDistance)
        {
            AdsorbSphere.localScale = MaxVector3;
        }
        else
        {
            float nomalTime = targetdis / MaxDistance;
            float value = AdsorbCurve.Evaluate(nomalTime);
            AdsorbSphere.localScale = new Vector3(value, value, value);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == TAG_SWORD)
        {
            // The variable is set before the event is sent, so it is already in place when the FSM
            // handles EVENT_DESTRUCT.
            SwordFSM.FsmVariables.GetFsmGameObject(NAME_BOMBSWORD).Value = other.gameObject;
            SwordFSM.SendEvent(EVENT_DESTRUCT);
        }
    }

}
