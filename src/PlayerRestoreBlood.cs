/*
 * Regenerates one point of the current blood value held on the HitDetect FSM each time
 * RestoreOneBloodTime seconds have passed, capping it at the blood upper limit.
 */
using UnityEngine;

public class PlayerRestoreBlood : MonoBehaviour
{
    [HideInInspector] public float RestoreOneBloodTime; //每滴血回血所需时间
    [SerializeField] private PlayMakerFSM HitDetect;

    private float timeCount = 0;
    private readonly string NAME_CURBLOOD = "curBlood"; //曼德伯格的当前血量
    private readonly string NAME_BLOODUPLIMIT = "BloodUpLimit"; //曼德伯格的血量上限
	
    private void Update()
    {
        // The timer is zeroed rather than reduced, so any time beyond the interval is dropped.
        // With the interval left at 0, the step fires every frame.
        timeCount += Time.deltaTime;
        if(timeCount >= RestoreOneBloodTime)
        {
            timeCount = 0;
            // Regeneration runs only while blood is above zero, so a value of 0 or less is never
            // raised here.
            if(HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value > 0)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value += 1;
                // Clamp after adding. Example: limit 5, current 4.5 becomes 5.5 and is set back to
                // 5.
                if(HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value > HitDetect.FsmVariables.GetFsmFloat(NAME_BLOODUPLIMIT).Value)
                {
                    HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value = HitDetect.FsmVariables.GetFsmFloat(NAME_BLOODUPLIMIT).Value;
                }
            }
        }
    }
}
