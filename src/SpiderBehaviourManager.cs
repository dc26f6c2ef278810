/*
 * On Awake, looks up the animator state-machine behaviours of type NamedSpiderAnimatorSMB for each
 * name in commonBehaviourNames and passes this manager to each one found through
 * InitWithActBehaviour.
 */
using UnityEngine;

using AnimatorUtils;

public class SpiderBehaviourManager : MonoBehaviour
{
    public GameObject rootBoneGo;
    public string[] commonBehaviourNames;

    public JumpActBehaviour jumpActBehaviour;
    public MoveToActBehaviour moveToActBehaviour;

    void Awake()
    {
        InitBehaviours();
    }
    void InitBehaviours()
    {
        var animator = GetComponent<Animator>();

        // init common NamedAanimator behaviour
        for (int i = 0; i < commonBehaviourNames.Length;i++)
        {
            // The callback runs once per matching state, so one name can initialise several
            // behaviours.
            NamedAnimatorSMBFinder.ForEach<NamedSpiderAnimatorSMB>(animator, commonBehaviourNames[i], (state) =>
            {
                state.InitWithActBehaviour(this);
            });
        }
    }

}
